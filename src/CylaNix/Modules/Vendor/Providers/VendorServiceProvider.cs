/*
 * At boot, adds a Vendors entry to the main navigation and registers three vendor widgets.
 * Register does nothing.
 */
using System;

namespace CylaNix.Modules.Vendor.Providers
{
    class VendorServiceProvider : Interfaces.IServiceProvider
    {

        public void Boot()
        {

            // The list page is created once here at boot, not on each tap, and the entry is gated
            // by the "view-vendors" capability.
            App.Runtime.Navigation.AddToMain(new CylaNix.Models.NavigationItem
            {
                Label = "Vendors",
                Icon = FontAwesome.Truck,
                Capability = "view-vendors",
                Target = new Pages.Object.List("vendor", "vendors")
            });

            // Each widget id is registered under the object type "vendor", which matches the
            // object_type its widget class sets.
            App.Runtime.Widgets.RegisterWidget(new CylaNix.Models.InterfaceBuilder.Widgets.RegisteredWidget("vendor-form", "Vendor Form", "vendor", typeof(Models.Widgets.FormWidget), true, false));
            App.Runtime.Widgets.RegisterWidget(new CylaNix.Models.InterfaceBuilder.Widgets.RegisteredWidget("vendor-quicknote", "Quicknote", "vendor", typeof(Models.Widgets.QuicknoteWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new CylaNix.Models.InterfaceBuilder.Widgets.RegisteredWidget("vendor-activity", "Activity Log", "vendor", typeof(Models.Widgets.ActivityWidget), true, true));

        }

        public void Register()
        {
            
        }
    }
}
