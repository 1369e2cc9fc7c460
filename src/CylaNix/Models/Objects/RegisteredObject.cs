/*
 * Describes one object type known to the app: slug, class, name and label forms, feature flags,
 * option and URL lists, related entries, status mapping, and the model, list item, page and view
 * model types. GetInstance loads a record by id through Model.Load, passing the stored model Type.
 */
using CylaNix.Interfaces.Pages;
using CylaNix.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CylaNix.Models.Objects
{
    public class RegisteredObject
    {
        public string Slug { get; set; }

        public string Class { get; set; }

        public string[] Name { get; set; }

        public string[] Labels { get; set; }

        public Boolean Visible { get; set; }

        public SortedList<string, Boolean> EnabledFor { get; set; }

        public SortedList<string, string> options { get; set; }

        public SortedList<string, string> urls { get; set; }

        public SortedList<string, string> Related { get; set; }

        public SortedList<string, int> MappedStatuses { get; set; }


        public bool hasFields { get; set; }

        public bool hasForms { get; set; }

        public bool hasModals { get; set; }

        public bool hasNewLink { get; set; }

        public bool hasContacts { get; set; }

        public bool hasLayouts { get; set; }

        public bool hasActivity { get; set; }

        public bool hasAudit { get; set; }

        public bool hasSearch { get; set; }

        public bool hasEmail { get; set; }


        public Type Model { get; set; }

        /// <summary>
        /// Defaults to the shared list item view unless it is replaced.
        /// </summary>
        public Type ListViewModel { get; set; } = typeof(CylaNix.Views.Object.ListItem);

        /// <summary>
        /// These are fields rather than properties, and they start empty so entries can be added by
        /// key straight away.
        /// </summary>
        public SortedList<string, Type> Pages = new SortedList<string, Type>();

        public SortedList<string, Type> ViewModels = new SortedList<string, Type>();

        public string acl { get; set; } = "";
        

        public async Task<Models.Objects.Model> GetInstance(int id)
        {
            return await Models.Objects.Model.Load(this.Model, id);
        }

        /// <summary>
        /// Name and Labels hold the singular at index 0 and the plural at index 1, so GetName(true)
        /// returns Labels[1]; the chosen array must be set and long enough.
        /// </summary>
        public string GetName(bool plural = false, bool useLabels = true)
        {
            string[] names = new String[0];
            if(useLabels)
            {
                names = Labels;
            }
            else
            {
                names = Name;
            }
            if (plural)
                return names[1];
            return names[0];
        }

        public SortedList<string, int> GetMappedStatuses()
        {
            return MappedStatuses;
        }

        /// <summary>
        /// Returns 0 for a status name that is not mapped; MappedStatuses must be set.
        /// </summary>
        public int GetMappedStatus(string statusName)
        {
            var mapped = GetMappedStatuses();
            if (mapped.ContainsKey(statusName))
                return mapped[statusName];
            return 0;
        }
    }
}
