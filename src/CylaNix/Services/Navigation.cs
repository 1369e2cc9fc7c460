/*
 * Holds two ordered menus, main and secondary, each taking at most one item per label. Items
 * flagged IsFirst are put at the front and the rest at the end. The getters return the live lists,
 * so callers see later additions.
 */
using System.Collections.Generic;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder;
using Newtonsoft.Json.Linq;

namespace CylaNix.Services
{
    public class Navigation
    {
        private List<NavigationItem> MainNavigationItems = new List<NavigationItem>();
        private List<NavigationItem> SecondaryNavigationItems = new List<NavigationItem>();

        public void AddToMain(NavigationItem item)
        {
            // A second item with an existing label is dropped, even if its IsFirst flag differs.
            if (!MainNavigationItems.Exists(x => x.Label == item.Label))
            {
                if (!item.IsFirst)
                {
                    MainNavigationItems.Add(item);
                }
                else
                {
                    // Later IsFirst items go ahead of earlier ones: adding A, B (IsFirst) and C
                    // (IsFirst) gives C, B, A.
                    MainNavigationItems.Insert(0, item);
                }
            }
        }

        public void AddToSecondary(NavigationItem item)
        {
            if (!SecondaryNavigationItems.Exists(x => x.Label == item.Label))
            {
                if (!item.IsFirst)
                {
                    SecondaryNavigationItems.Add(item);
                }
                else
                {
                    SecondaryNavigationItems.Insert(0, item);
                }
            }
        }

        public List<NavigationItem> GetMainNavigationItems() { return MainNavigationItems; }
        public List<NavigationItem> GetSecondaryNavigationItems() { return SecondaryNavigationItems; }
    }
}
