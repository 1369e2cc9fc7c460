/*
 * Keeps a registry of widgets keyed by the pair of context and slug. GetInstance asks the matching
 * entry to build a widget and stamps the requested slug on it. An unknown pair yields a bare
 * Widget carrying only the slug. Lookups by context alone return a new empty list when nothing
 * matches, rather than null.
 */
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using System.Linq;

namespace CylaNix.Services
{
    public class Widgets
    {
        protected List<RegisteredWidget> registeredWidgets = new List<RegisteredWidget>();

        public void RegisterWidget(RegisteredWidget registeredWidget)
        {
            // Uniqueness is by Context and Slug, as lookups are, so one slug can be registered
            // in several contexts.
            if(registeredWidgets.Where(x => x.Context == registeredWidget.Context && x.Slug == registeredWidget.Slug).Count() == 0)
            {
                registeredWidgets.Add(registeredWidget);
            }
        }

        public bool IsRegistered(string context, string slug)
        {
            return registeredWidgets.Exists(x => x.Context == context && x.Slug == slug);
        }

        public List<RegisteredWidget> GetRegistered(string context)
        {
            if(registeredWidgets.Exists(x => x.Context == context))
            {
                return registeredWidgets.Where(x => x.Context == context).ToList();
            }
            return new List<RegisteredWidget>();
        }

        public RegisteredWidget GetRegistered(string context, string slug)
        {
            // RegisterWidget keeps pairs unique, so First picks the only match.
            if (IsRegistered(context, slug))
            {
                return registeredWidgets.Where(x => x.Context == context && x.Slug == slug).First();
            }
            return null;
        }

        public Widget GetInstance(string context, string slug)
        {
            if(IsRegistered(context, slug))
            {
                var widget = GetRegistered(context, slug).GetInstance();
                // The slug is set from the lookup key, whatever the entry's instance carried.
                widget.Slug = slug;
                return widget;
            }
            return new Widget
            {
                Slug = slug
            };
        }
    }
}
