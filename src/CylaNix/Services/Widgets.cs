using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using System.Linq;

namespace CylaNix.Services
{
    public class Widgets
    {
        protected List<RegisteredWidget> registeredObjects = new List<RegisteredWidget>();

        public void RegisterWidget(RegisteredWidget registeredObject)
        {
            // Uniqueness is by Context and Slug, as lookups are, so one slug can be registered
            // in several contexts.
            if(registeredObjects.Where(x => x.Context == registeredObject.Context && x.Slug == registeredObject.Slug).Count() == 0)
            {
                registeredObjects.Add(registeredObject);
            }
        }

        public bool IsRegistered(string context, string slug)
        {
            return registeredObjects.Exists(x => x.Context == context && x.Slug == slug);
        }

        /// <summary>
        /// Always returns a new list, empty when nothing matches, never null.
        /// </summary>
        public List<RegisteredWidget> GetRegistered(string context)
        {
            if(registeredObjects.Exists(x => x.Context == context))
            {
                return registeredObjects.Where(x => x.Context == context).ToList();
            }
            return new List<RegisteredWidget>();
        }

        public RegisteredWidget GetRegistered(string context, string slug)
        {
            if (IsRegistered(context, slug))
            {
                return registeredObjects.Where(x => x.Context == context && x.Slug == slug).First();
            }
            return null;
        }

        public Widget GetInstance(string context, string slug)
        {
            if(IsRegistered(context, slug))
            {
                var widget = GetRegistered(context, slug).GetInstance();
                // The requested slug is written over whatever slug the instance set.
                widget.Slug = slug;
                return widget;
            }
            // Unregistered slugs get a plain Widget rather than null, so callers need no null
            // check.
            return new Widget
            {
                Slug = slug
            };
        }
    }
}
