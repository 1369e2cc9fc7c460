/*
 * Keeps a registry of CRM object descriptions, one per slug, and answers per-slug questions about
 * them for the rest of the app. Update deserializes server JSON into RegisteredObject entries. For
 * known slugs it attaches client-side model, page and view-model types plus an acl string, then
 * registers each entry and raises ObjectsLoaded once. Most per-slug lookups check IsRegistered
 * before GetRegisteredObject, so an unknown slug gives an empty, false or null answer rather than
 * an exception. GetPage and GetViewModel prefer types attached during Update, then try a namespace
 * built from the object's name, then shared object types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CylaNix.Models.Objects;

namespace CylaNix.Services
{
    public class CRMObjects
    {
        /// <summary>
        /// Entries stay in registration order and slugs stay unique, because RegisterObject ignores
        /// any object whose slug is already present.
        /// </summary>
        protected List<RegisteredObject> registeredObjects = new List<RegisteredObject> ();

        /// <summary>
        /// Raised once at the end of each Update, after the whole batch has been processed,
        /// including entries dropped as duplicates.
        /// </summary>
        public event EventHandler ObjectsLoaded;

        public void RegisterObject(RegisteredObject registeredObject)
        {
            // A repeated slug is dropped, not merged. If Update runs twice with "task", the first
            // registration and its Model, Pages and ViewModels are kept, and the second one is
            // discarded.
            if(registeredObjects.Count(x => x.Slug == registeredObject.Slug) == 0)
            {
                registeredObjects.Add(registeredObject);
            }
        }

        /// <summary>
        /// Expects objects to be a JSON array or object whose children each describe one object
        /// type. The order is deserialize, decorate by slug, register, then notify once for the
        /// whole batch.
        /// </summary>
        public void Update(JToken objects)
        {
            // The foreach casts each child to JObject, so every child must be a JSON object. A
            // string or number child throws InvalidCastException, which ends the loop before
            // OnObjectsLoaded runs.
            foreach (JObject objectData in objects.Children())
            {
                // Slug and the server-supplied fields come from the JSON; the switch below adds
                // the client-side Type values and acl string.
                var registeredObject = objectData.ToObject<RegisteredObject>();

                // Slugs with no case here are still registered, carrying only what ToObject
                // produced. GetPage and GetViewModel then rely on the naming convention alone.
                switch (registeredObject.Slug)
                {
                    case "client":
                        registeredObject.Model = typeof(Modules.Client.Models.Client);
                        registeredObject.acl = "clients";
                        break;
                    case "company":
                        registeredObject.Model = typeof(Modules.Company.Models.Company);
                        registeredObject.acl = "companies";
                        break;
                    case "contact":
                        registeredObject.Model = typeof(Modules.Contact.Models.Contact);
                        // Only the contact sublist view model is fixed here; other contact view
                        // models are resolved by convention in GetViewModel.
                        registeredObject.ViewModels.Add("sublist", typeof(Modules.Contact.ViewModels.SubList));
                        registeredObject.acl = "contacts";

                        break;
                    case "task":
                        registeredObject.Model = typeof(Modules.Task.Models.Task);
                        // Task rows use a dedicated list item view instead of whatever the
                        // RegisteredObject default is.
                        registeredObject.ListViewModel = typeof(Modules.Task.Views.ListItem);
                        registeredObject.Pages.Add("list", typeof(Modules.Task.Pages.List));
                        registeredObject.ViewModels.Add("list", typeof(Modules.Task.ViewModels.List));
                        registeredObject.ViewModels.Add("sublist", typeof(Modules.Task.ViewModels.SubList));
                        registeredObject.acl = "tasks";
                        break;
                    case "vendor":
                        registeredObject.Model = typeof(Modules.Vendor.Models.Vendor);
                        registeredObject.acl = "vendors";
                        break;
                    case "lead":
                        registeredObject.Model = typeof(Modules.Lead.Models.Lead);
                        registeredObject.acl = "leads";
                        break;
                    case "file":
                        registeredObject.Model = typeof(Modules.File.Models.File);
                        registeredObject.Pages.Add("view", typeof(Modules.File.Pages.View));
                        registeredObject.ViewModels.Add("sublist", typeof(Modules.File.ViewModels.SubList));
                        registeredObject.acl = "files";
                        break;
                    case "time_entry":
                        registeredObject.Model = typeof(Modules.TimeClock.Models.TimeEntry);
                        registeredObject.acl = "time-entries";
                        break;
                    case "project":
                        registeredObject.Model = typeof(Modules.Project.Models.Project);
                        registeredObject.acl = "projects";
                        break;
                    // The project_* variants keep their pages in per-variant sub-namespaces such
                    // as Pages.IT. The naming convention in GetPage only builds
                    // CylaNix.Modules.<name>.Pages.<page>, so it cannot reach these, and they must
                    // be listed explicitly.
                    case "project_it":
                        registeredObject.Model = typeof(Modules.Project.Models.ITProject);
                        registeredObject.Pages.Add("list", typeof(Modules.Project.Pages.IT.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Project.Pages.IT.Create));
                        registeredObject.ViewModels.Add("view", typeof(Modules.Project.ViewModels.IT.View));
                        registeredObject.acl = "it-projects";
                        break;
                    case "project_hvac":
                        registeredObject.Model = typeof(Modules.Project.Models.HVACProject);
                        registeredObject.Pages.Add("list", typeof(Modules.Project.Pages.HVAC.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Project.Pages.HVAC.Create));
                        registeredObject.acl = "hvac-projects";
                        break;
                    case "project_solar":
                        registeredObject.Model = typeof(Modules.Project.Models.SolarProject);
                        registeredObject.Pages.Add("list", typeof(Modules.Project.Pages.Solar.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Project.Pages.Solar.Create));
                        registeredObject.acl = "solar-projects";
                        break;
                    case "project_roofing":
                        registeredObject.Model = typeof(Modules.Project.Models.RoofingProject);
                        registeredObject.Pages.Add("list", typeof(Modules.Project.Pages.Roofing.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Project.Pages.Roofing.Create));
                        registeredObject.acl = "roofing-projects";
                        break;
                    case "project_windows":
                        registeredObject.Model = typeof(Modules.Project.Models.WindowsProject);
                        registeredObject.Pages.Add("list", typeof(Modules.Project.Pages.Windows.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Project.Pages.Windows.Create));
                        registeredObject.acl = "windows-projects";
                        break;
                    case "ticket":
                        registeredObject.Model = typeof(Modules.Ticket.Models.Ticket);
                        registeredObject.acl = "tickets";
                        break;
                    case "deal":
                        registeredObject.Model = typeof(Modules.Deal.Models.Deal);
                        registeredObject.acl = "deals";
                        break;
                    // Same situation as the project variants: REPurchase and RESale pages sit in
                    // sub-namespaces the convention cannot build.
                    case "deal_re_purchase":
                        registeredObject.Model = typeof(Modules.Deal.Models.REPurchase);
                        registeredObject.Pages.Add("list", typeof(Modules.Deal.Pages.REPurchase.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Deal.Pages.REPurchase.Create));
                        registeredObject.acl = "re-purchase";
                        break;
                    case "deal_re_sale":
                        registeredObject.Model = typeof(Modules.Deal.Models.RESale);
                        registeredObject.Pages.Add("list", typeof(Modules.Deal.Pages.RESale.List));
                        registeredObject.Pages.Add("create", typeof(Modules.Deal.Pages.RESale.Create));
                        registeredObject.acl = "re-sale";
                        break;
                    case "note":
                        // Notes are the one case here that sets no acl.
                        registeredObject.Model = typeof(Modules.Note.Models.Note);
                        break;
                    case "inventory_item":
                        registeredObject.Model = typeof(Modules.Inventory.Models.Item);
                        registeredObject.acl = "inventory-items";
                        registeredObject.Pages.Add("list", typeof(Modules.Inventory.Pages.InventoryItem.List));
                        break;
                    case "inventory":
                        registeredObject.Model = typeof(Modules.Inventory.Models.Inventory);
                        registeredObject.acl = "inventory-records";
                        registeredObject.ListViewModel = typeof(Modules.Inventory.Views.InventoryListItem);
                        break;
                    case "inventory_lot":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InventoryLot);
                        registeredObject.acl = "inventory-lots";
                        break;
                    case "purchase_order":
                        registeredObject.Model = typeof(Modules.Inventory.Models.PurchaseOrder);
                        registeredObject.acl = "purchase-orders";
                        break;
                    case "sales_order":
                        registeredObject.Model = typeof(Modules.Inventory.Models.SalesOrder);
                        registeredObject.acl = "sales-orders";
                        break;
                    case "outbound_delivery":
                        registeredObject.Model = typeof(Modules.Inventory.Models.OutboundDelivery);
                        registeredObject.acl = "outbound-deliveries";
                        break;
                    case "inbound_delivery":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InboundDelivery);
                        registeredObject.acl = "inventory-receiving";
                        break;
                    case "inventory_picking":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InventoryPicking);
                        registeredObject.acl = "inventory-picking";
                        break;
                    case "inventory_warehouse":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InventoryWarehouse);
                        registeredObject.acl = "warehouses";
                        break;
                    case "inventory_shelf":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InventoryShelf);
                        registeredObject.acl = "inventory-shelfs";
                        break;
                    case "inventory_bin":
                        registeredObject.Model = typeof(Modules.Inventory.Models.InventoryBin);
                        registeredObject.acl = "inventory-bins";
                        break;
                    case "abundance_deal":
                        registeredObject.Model = typeof(Modules.Abundance.Models.Deal);
                        registeredObject.acl = "abundance-deals";
                        break;
                    case "abundance_reward":
                        registeredObject.Model = typeof(Modules.Abundance.Models.Reward);
                        registeredObject.acl = "abundance-rewards";
                        break;

                }
                // Registering after the switch means the stored entry already carries its types; a
                // slug that is already present is dropped at this point.
                RegisterObject(registeredObject);
            }
            OnObjectsLoaded();
        }

        /// <summary>
        /// publicOnly filters on Visible and returns a new list. Passing false returns every
        /// registered object, hidden ones included.
        /// </summary>
        public List<RegisteredObject> GetRegistered(bool publicOnly = true)
        {
            if (publicOnly)
            {
                return registeredObjects.Where(x => x.Visible).ToList();
            }

            // Returns the internal list itself, not a copy, so adding to or removing from the
            // result changes the registry.
            return registeredObjects;
        }

        public RegisteredObject GetRegisteredObject(string slug)
        {
            if (IsRegistered(slug))
            {
                // First is safe here because IsRegistered has just confirmed a match, and slugs
                // are unique, so this is the only match.
                return registeredObjects.First(x => x.Slug == slug);
            }

            return null; 
        }

        public bool IsRegistered(string slug)
        {
            return registeredObjects.Exists(x => x.Slug == slug);
        }

        /// <summary>
        /// Returns an empty string for an unknown slug. GetPage and GetViewModel turn that into an
        /// empty namespace segment, so their module lookup misses and they use the shared fallback.
        /// </summary>
        public string GetName(string slug, bool plural = false, bool useLabels = true)
        {
            if (IsRegistered(slug))
                return GetRegisteredObject(slug).GetName(plural, useLabels);
            return ""; 
        }

        /// <summary>
        /// Delegates loading to the registered object's own GetInstance, and returns null without
        /// awaiting anything when the slug is unknown.
        /// </summary>
        public async Task<Models.Objects.Model> GetInstance(string slug, int id)
        {
            if (IsRegistered(slug)) 
                return await GetRegisteredObject(slug).GetInstance(id);
            return null;
        }

        public bool HasActivity(string slug)
        {
            // The && short-circuits, so GetRegisteredObject is never called for an unknown slug.
            // HasSearch and HasEmail use the same guard.
            return (IsRegistered(slug) && GetRegisteredObject(slug).hasActivity);
        }

        /// <summary>
        /// Reverse lookup: returns the slugs of every object whose EnabledFor contains the given
        /// slug, in registration order. For example, "note" might be returned for "client". The
        /// list is empty when nothing matches.
        /// </summary>
        public List<string> GetEnabledFor(string slug)
        {
            List<string> names = new List<string>();
            foreach (var registeredObject in registeredObjects)
            {
                if (registeredObject.EnabledFor.ContainsKey(slug))
                {
                    names.Add(registeredObject.Slug);
                }
            }

            return names;
        }

        public System.Collections.Generic.SortedList<string, string> GetRelated(string slug)
        {
            // Returns the registered object's own Related collection, so changes to it are shared.
            // An unknown slug gets a new, empty SortedList instead of null.
            if (IsRegistered(slug)) return GetRegisteredObject(slug).Related;
            return new System.Collections.Generic.SortedList<string, string>();
        }

        public bool HasSearch(string slug)
        {
            return (IsRegistered(slug) && GetRegisteredObject(slug).hasSearch);
        }

        public bool HasEmail(string slug)
        {
            return (IsRegistered(slug) && GetRegisteredObject(slug).hasEmail);
        }

        /// <summary>
        /// Overloads object.GetType() with a string parameter. It returns the Model type set during
        /// Update, or null when the slug is not registered.
        /// </summary>
        public Type GetType(string slug)
        {
            if (IsRegistered(slug))
                return GetRegisteredObject(slug).Model;
            return null;
        }

        /// <summary>
        /// Picks a column group in priority order: the saved default id, then the group flagged
        /// is_default, then the first group, then null. Example: if DefaultColumns["task"] is 7 but
        /// no group has id 7, the is_default group is used instead.
        /// </summary>
        public Models.InterfaceBuilder.ColumnGroup GetColumns(string slug)
        {
            // A stored id of 0 or less counts as "no saved choice", so the code moves straight to
            // the is_default search.
            if(App.Runtime.Columns.DefaultColumns.ContainsKey(slug) && App.Runtime.Columns.DefaultColumns[slug] > 0)
            {
                var id = App.Runtime.Columns.DefaultColumns[slug];
                if(App.Runtime.Columns.GetColumnGroups(slug).Exists(x => x.id == id))
                {
                    return App.Runtime.Columns.GetColumnGroups(slug).First(x => x.id == id);
                }
            }

            if (App.Runtime.Columns.GetColumnGroups(slug).Exists(x => x.is_default))
            {
                return App.Runtime.Columns.GetColumnGroups(slug).First(x => x.is_default);
            }
            else if(App.Runtime.Columns.GetColumnGroups(slug).Count > 0)
            {
                return App.Runtime.Columns.GetColumnGroups(slug).First();
            }
            return null;
        }

        public void OnObjectsLoaded()
        {
            // The null-conditional call lets Update finish when nothing is subscribed. The
            // EventArgs carries no data, so handlers re-query the registry.
            ObjectsLoaded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Resolution order: an explicit Pages entry from Update, then
        /// CylaNix.Modules.&lt;name&gt;.Pages.&lt;Page&gt;, then the shared
        /// CylaNix.Pages.Object.&lt;Page&gt;. The result can still be null if none of these exists.
        /// </summary>
        public Type GetPage(string slug, string pageType)
        {
            if(IsRegistered(slug) && GetRegisteredObject(slug).Pages.ContainsKey(pageType))
            {
                return GetRegisteredObject(slug).Pages[pageType];
            }
            else
            {
                string pageName = "";
                // Spaces are removed so a name such as "Time Entry" becomes "TimeEntry" in the
                // namespace, e.g. CylaNix.Modules.TimeEntry.Pages.List.
                string name = App.Runtime.Objects.GetName(slug).Replace(" ", "");
                // Maps the snake_case page key to a class name. An unrecognised key leaves
                // pageName empty, so the type names below end in a bare dot.
                switch (pageType)
                {
                    case "list":
                        pageName = "List";
                        break;
                    case "sublist":
                        pageName = "SubList";
                        break;
                    case "view":
                        pageName = "View";
                        break;
                    case "layout_view":
                        pageName = "LayoutView";
                        break;
                    case "edit":
                        pageName = "Edit";
                        break;
                    case "create":
                        pageName = "Create";
                        break;
                    case "activity":
                        pageName = "Activity";
                        break;
                    case "create_activity":
                        pageName = "CreateActivity";
                        break;
                }

                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and the core library, so page classes must live in that
                // assembly to be found. Example: if GetName gives "Deal" and pageType is "view",
                // this tries CylaNix.Modules.Deal.Pages.View.
                var type = Type.GetType("CylaNix.Modules." + name + ".Pages." + pageName);

                if (type == null)
                    type = Type.GetType("CylaNix.Pages.Object." + pageName);

                return type;
            }
        }

        /// <summary>
        /// Works like GetPage, but over ViewModels and the ViewModels namespaces.
        /// </summary>
        public Type GetViewModel(string slug, string viewModelType)
        {
            if(IsRegistered(slug) && GetRegisteredObject(slug).ViewModels.ContainsKey(viewModelType))
            {
                return GetRegisteredObject(slug).ViewModels[viewModelType];
            }
            else
            {
                string type = "";
                string name = App.Runtime.Objects.GetName(slug).Replace(" ", "");
                // Unlike GetPage, there is no "create_activity" case here, so that key leaves the
                // type name empty.
                switch (viewModelType)
                {
                    case "list":
                        type = "List";
                        break;
                    case "sublist":
                        type = "SubList";
                        break;
                    case "view":
                        type = "View";
                        break;
                    case "layout_view":
                        type = "LayoutView";
                        break;
                    case "edit":
                        type = "Edit";
                        break;
                    case "create":
                        type = "Create";
                        break;
                    case "activity":
                        type = "Activity";
                        break;
                }

                // Example: if GetName gives "Contact" and viewModelType is "list", this tries
                // CylaNix.Modules.Contact.ViewModels.List, and then
                // CylaNix.ViewModels.Object.List.
                var viewmodel = Type.GetType("CylaNix.Modules." + name + ".ViewModels." + type);

                if (viewmodel == null)
                    viewmodel = Type.GetType("CylaNix.ViewModels.Object." + type);

                return viewmodel;
            }
        }
    }
}
