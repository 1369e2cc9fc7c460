/*
 * Holds app-wide lookup data fed from server JSON: enabled modules and their settings, milestones,
 * statuses and users, plus capability checks on the current user. Each Update method clears its
 * store, refills it from the token's children and then raises its Loaded event, so subscribers see
 * a complete set. UpdateSettings refills without raising any event. Enabling a module also
 * registers a service provider found by a type-naming convention.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

using CylaNix.Models;

namespace CylaNix.App
{
    public class Modules
    {
        /// <summary>
        /// Module name to on/off; a module is on only when the server value was exactly 1, so 0 or
        /// 2 both mean off.
        /// </summary>
        private SortedList<string, bool> Enabled;
        /// <summary>
        /// Module name to its key/value settings, each value kept as the JSON token's text.
        /// </summary>
        private SortedList<string, SortedList<string, string>> Settings;

        public event EventHandler ModulesLoaded;

        public Modules()
        {
            Enabled = new SortedList<string, bool>();
            Settings = new SortedList<string, SortedList<string, string>>();
        }

        /// <summary>
        /// Unknown modules count as disabled.
        /// </summary>
        public bool isEnabled(string module)
        {
            if (Enabled.ContainsKey(module))
                return Enabled[module];

            return false;
        }

        /// <summary>
        /// Known modules get the stored list itself, so caller edits change it; unknown modules get
        /// a fresh empty list.
        /// </summary>
        public SortedList<string, string> getSettings(string module)
        {
            if (this.Settings.ContainsKey(module))
                return this.Settings[module];

            return new SortedList<string, string>();
        }

        /// <summary>
        /// Expects a JSON object of name: integer pairs; non-property children are skipped, and a
        /// value that can't convert to int throws.
        /// </summary>
        public void Update(JToken modules)
        {
            // Clearing first keeps addModule's Add from throwing on names seen in an earlier
            // update.
            Enabled.Clear();

            foreach(JToken module in modules.Children())
            {
                if (module is JProperty)
                {
                    JProperty obj = module as JProperty;
                    this.addModule(obj.Name, (int)obj.Value);
                }
            }            

            OnModulesLoaded();
        }

        /// <summary>
        /// Expects {module: {key: value}}; each top-level property's value becomes one settings
        /// list. For example {"m":{"a":1}} stores "m" with {"a":"1"}.
        /// </summary>
        public void UpdateSettings(JToken settings)
        {
            Settings.Clear();

            foreach (JToken group in settings.Children())
            {
                if (group is JContainer)
                {
                    JProperty obj = group as JProperty;

                    JEnumerable<JToken> vals = group.Children();

                    foreach (JToken val in vals)
                    {
                        SortedList<string, string> item = new SortedList<string, string>();

                        foreach (JToken child in val.Children())
                        {
                            // Nested objects or arrays are stored as their JSON text.
                            JProperty prop = child as JProperty;
                            item.Add(prop.Name, prop.Value.ToString());
                        }

                        Settings.Add(obj.Name, item);
                    }
                }
            }
        }

        /// <summary>
        /// A name already present makes SortedList.Add throw.
        /// </summary>
        public void addModule(string name, int enabled)
        {
            Enabled.Add(name, enabled == 1 ? true : false);

            if (Enabled[name] == true)
            {
                // Looks up "CylaNix.Modules.{name}.Providers.{name}ServiceProvider"; if no such
                // type exists, nothing is registered.
                Type provider = Type.GetType("CylaNix.Modules." + name + ".Providers." + name + "ServiceProvider");

                if (provider != null)
                {
                    // The type must implement Interfaces.IServiceProvider and have a public
                    // parameterless constructor, or CreateInstance or the cast throws.
                    CRMApp.RegisterServiceProvider((Interfaces.IServiceProvider)Activator.CreateInstance(provider));
                }
            }
        }

        public void OnModulesLoaded()
        {
            EventHandler handler = ModulesLoaded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }

    public class Milestones
    {
        public event EventHandler MilestonesLoaded;

        private List<Milestone> _Milestones;

        public Milestones()
        {
            _Milestones = new List<Milestone>();
        }

        /// <summary>
        /// Each child must be a JSON object, or the cast throws and the event is not raised.
        /// </summary>
        public void Update(JToken milestones)
        {
            _Milestones.Clear();

            foreach (JToken milestone in milestones.Children())
            {

                Milestone m = ((JObject)milestone).ToObject<Milestone>();
                        
                _Milestones.Add(m);
                    
            }

            OnMilestonesLoaded();
        }

        /// <summary>
        /// Exact, case-sensitive match on object_type; each call returns a new list, empty when
        /// nothing matches.
        /// </summary>
        public List<Milestone> GetMilestones(string objectType)
        {
            return _Milestones.Where(x => x.object_type == objectType).ToList();
        }

        public void OnMilestonesLoaded()
        {
            EventHandler handler = MilestonesLoaded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }

    public class Statuses
    {
        public event EventHandler StatusesLoaded;

        private List<Status> _Statuses;

        public Statuses()
        {
            _Statuses = new List<Status>();
        }

        /// <summary>
        /// Same refill-then-notify sequence as Milestones.Update.
        /// </summary>
        public void Update(JToken statuses)
        {
            _Statuses.Clear();

            foreach (JToken status in statuses.Children())
            {

                Status m = ((JObject)status).ToObject<Status>();

                _Statuses.Add(m);

            }

            OnStatusesLoaded();
        }

        public List<Status> GetStatuses(string objectType)
        {
            return _Statuses.Where(x => x.object_type == objectType).ToList();
        }

        public void OnStatusesLoaded()
        {
            EventHandler handler = StatusesLoaded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }

    public class Users
    {
        public event EventHandler UsersLoaded;

        private List<User> _users;

        public Users()
        {
            _users = new List<User>();
        }

        public void Update(JToken users)
        {
            _users.Clear();

            foreach (JToken user in users.Children())
            {
                User m = ((JObject)user).ToObject<User>();
                _users.Add(m);
            }

            OnUsersLoaded();
        }

        /// <summary>
        /// Returns the live list, so a later Update clears and refills what callers hold.
        /// </summary>
        public List<User> GetUsers()
        {
            return _users;
        }

        public void OnUsersLoaded()
        {
            EventHandler handler = UsersLoaded;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }

    public static class Gate
    {
        /// <summary>
        /// True only if the current user's capability list holds the exact name; an empty list
        /// denies everything.
        /// </summary>
        public static bool Allows(string capability)
        {
            if (Runtime.CurrentUser.all_capabilities.Count > 0 && Runtime.CurrentUser.all_capabilities.Contains(capability))
            {
                return true;
            }

            return false;
        }

        public static bool Denies(string capability)
        {
            return !Allows(capability);
        }
    }
}
