/*
 * Wires the inventory module into the app. Boot adds main-navigation entries, registers widget
 * classes against object-type strings and registers two field types, and it constructs every
 * navigation target page while doing so. Register starts a background fetch of price levels into
 * the static PriceLevels list. That fetch is fire-and-forget, so the list can still be empty when
 * Register returns.
 */
using System;
using System.Collections.Generic;
using CylaNix.Interfaces;
using CylaNix.Models;
using CylaNix.Modules.Inventory.Pages;
using CylaNix.Modules.Inventory.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using System.Threading.Tasks;
using CylaNix.Modules.Inventory.Models.Widgets;
using CylaNix.Modules.Inventory.Models.FieldTypes;
using CylaNix.App;
using Newtonsoft.Json;

namespace CylaNix.Modules.Inventory.Providers
{
    using Task = System.Threading.Tasks.Task;
    class InventoryServiceProvider : CylaNix.Interfaces.IServiceProvider
    {

        /// <summary>
        /// Shared by every instance and filled only by LoadPriceLevels; each load clears it first,
        /// so readers can see an empty or partly filled list while a load runs.
        /// </summary>
        public static List<PriceLevel> PriceLevels = new List<PriceLevel>();

        /// <summary>
        /// Each NavigationItem pairs a label and icon with a capability string and a target page;
        /// the target is a page instance built here, so each page exists from boot onward.
        /// </summary>
        public void Boot()
        {

            // register navigation
            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Inventory",
                Icon = FontAwesome.Inventory,
                Capability = "view-inventory",
                Target = new InventoryDashboard()
            });

            // Items uses the module's own InventoryItem list page, while the entries after it use
            // the shared CylaNix.Pages.Object.List with an object-type string and a second key.
            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Items",
                Icon = FontAwesome.Box,
                Capability = "view-inventory-items",
                Target = new Pages.InventoryItem.List("inventory_item", "inventory-items")
            });

            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Sales Orders",
                Icon = FontAwesome.BoxUsd,
                Capability = "view-inventory-sales-orders",
                Target = new CylaNix.Pages.Object.List("sales_order", "inventory-sales-orders")
            });

            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Picking",
                Icon = FontAwesome.HandPointer,
                Capability = "view-inventory-picking",
                Target = new CylaNix.Pages.Object.List("inventory_picking", "inventory-picking")
            });

            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Deliveries",
                Icon = FontAwesome.InboxOut,
                Capability = "view-inventory-deliveries",
                Target = new CylaNix.Pages.Object.List("outbound_delivery", "inventory-deliveries")
            });

            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Purchase Orders",
                Icon = FontAwesome.MoneyCheckAlt,
                Capability = "view-inventory-purchase-orders",
                Target = new CylaNix.Pages.Object.List("purchase_order", "inventory-purchase-orders")
            });

            // The "inbound_delivery" object type matches the ObjectType that InboundDelivery's
            // constructor sets.
            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Receiving",
                Icon = FontAwesome.InboxIn,
                Capability = "view-inventory-receiving",
                Target = new CylaNix.Pages.Object.List("inbound_delivery", "inventory-receiving")
            });

            App.Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Warehouses",
                Icon = FontAwesome.Warehouse,
                Capability = "view-inventory-warehouses",
                Target = new CylaNix.Pages.Object.List("inventory_warehouse", "inventory-warehouses")
            });

            // register widgets
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-item-form",
                "Item Details",
                "inventory_item",
                typeof(ItemForm),
                true,
                true
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-item-activity",
                "Activity Log",
                "inventory_item",
                typeof(ItemActivity),
                true,
                false
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-item-children",
                "Sub Items",
                "inventory_item",
                typeof(ItemChildren),
                true,
                false
            ));

            // Qualified with Models.Widgets because another ItemUPC type exists in
            // CylaNix.Modules.Inventory.Models, and UPCListItem casts its binding context to that
            // one.
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-item-upc",
                "Item UPC",
                "inventory_item",
                typeof(Models.Widgets.ItemUPC),
                true,
                false
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-item-alternates",
                "Alternate Items",
                "inventory_item",
                typeof(ItemAlternates),
                true,
                false
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory",
                "Inventory",
                "inventory_item",
                typeof(ItemInventory),
                true,
                false
            ));

            // register widget for inventory warehouse
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-warehouse-form",
                "Warehouse Details",
                "inventory_warehouse",
                typeof(WarehouseForm),
                true,
                true
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "inventory-warehouse-activity",
                "Activity Log",
                "inventory_warehouse",
                typeof(WarehouseActivity),
                true,
                false
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "sales-order-form",
                "Order Form",
                "sales_order",
                typeof(SalesOrderForm),
                true,
                true
            ));

            // Registered against the "client" object type rather than one of the inventory object
            // types.
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "client-sales-orders",
                "Sales Orders",
                "client",
                typeof(ClientSalesOrders),
                true,
                true
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "purchase-order-form",
                "Order Form",
                "purchase_order",
                typeof(PurchaseOrderForm),
                true,
                true
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "picking-form",
                "Picking Details",
                "inventory_picking",
                typeof(PickingForm),
                true,
                true
            ));

            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "delivery-form",
                "Delivery Form",
                "outbound_delivery",
                typeof(OutboundDeliveryForm),
                true,
                true
            ));

            // Uses the same "Delivery Form" title as the outbound form; only the id, object type
            // and widget class differ.
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "receiving-form",
                "Delivery Form",
                "inbound_delivery",
                typeof(InboundDeliveryForm),
                true,
                true
            ));

            // register field types
            App.Runtime.Fields.RegisterFieldType(
                "client_price_level",
                "Client Price Level",
                typeof(ClientPriceLevel)
            );

            // Qualified with Models.FieldTypes so that the field-type class is registered, not the
            // InventoryBin type used by the Inventory model.
            App.Runtime.Fields.RegisterFieldType(
                "inventory_bin",
                "Inventory Bin",
                typeof(Models.FieldTypes.InventoryBin)
            );

        }

        /// <summary>
        /// Returns at once: LoadPriceLevels is async void, so callers cannot await it and its
        /// exceptions never reach them.
        /// </summary>
        public void Register()
        {
            LoadPriceLevels();
        }

        protected async void LoadPriceLevels()
        {
            try
            {

                // Cleared before the request, so a failed or empty response leaves PriceLevels
                // empty instead of still holding the previous load.
                PriceLevels.Clear();

                // Captured by the DataReceived handler; it stays empty if no data arrives.
                string result = "";

                // The request runs on a thread-pool thread, and result is checked only after this
                // task completes.
                await Task.Run(() => {

                    using (CylaNix.App.Network.PostRequest request = new CylaNix.App.Network.PostRequest("/api/v2/settings/inventory/price-levels/list", ""))
                    {

                        request.DataReceived += (s,d) => {
                            result = d.Data;
                        };

                        // The error handler does nothing, so an HTTP error leaves result as it was
                        // and the list stays cleared.
                        request.HTTPError += (s, d) => {

                        };

                        request.SendRequest();
                    }
                });

                // Skips deserialisation when nothing arrived, so PriceLevels stays empty.
                if (!String.IsNullOrEmpty(result))
                {
                    // A JSON null deserialises to a null list whose Count then throws; that case
                    // and malformed JSON both end in the empty catch below.
                    List<PriceLevel> levels = JsonConvert.DeserializeObject<List<PriceLevel>>(result);
                    if (levels.Count > 0)
                    {
                        foreach (PriceLevel level in levels)
                        {
                            PriceLevels.Add(level);
                        }
                    }
                }

            } catch(Exception)
            {

            }
        }
    }
}
