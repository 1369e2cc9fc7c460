/*
 * Adds a companies entry to the main navigation and registers four company widgets with the
 * runtime when Boot runs; Register does nothing. The navigation item carries the "view-companies"
 * capability string. Each widget is registered under the "company" object type with an id that
 * starts with "company-".
 */
using CylaNix.App;
using CylaNix.Interfaces;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Company.Models.Widgets;
using CylaNix.Pages.Object;

namespace CylaNix.Modules.Company.Providers
{
    class CompanyServiceProvider : IServiceProvider
    {

        public void Boot()
        {
            Runtime.Navigation.AddToMain(new NavigationItem
            {
                Label = "Companies",
                Icon = FontAwesome.Building,
                Capability = "view-companies",
                Target = new List("company", "companies")
            });

            // The form widget is the only one here whose last flag is false; the other three pass
            // true for both flags.
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-form", "Company Form", "company", typeof(FormWidget), true, false));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-quicknote", "Quicknote", "company", typeof(QuicknoteWidget), true, true));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-activity", "Activity Log", "company", typeof(ActivityWidget), true, true));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-clients", "Clients", "company", typeof(ClientsWidget), true, true));

        }

        public void Register()
        {
        }
    }
}
