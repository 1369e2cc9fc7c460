/*
 * Hooks the client module into the app at boot. It adds a "Clients" entry to the main menu, shown
 * to holders of the view-clients capability and opening the client list. It also registers four
 * widgets for the client type under the keys client-form, client-quicknote, client-activity and
 * client-children. Register does nothing, so all set-up happens in Boot.
 */
using CylaNix.App;
using CylaNix.Interfaces;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Pages.Object;
using CylaNix.Modules.Client.Models.Widgets;
using System;
using System.Collections.Generic;

namespace CylaNix.Modules.Client.Providers
{
    class ClientServiceProvider : Interfaces.IServiceProvider
    {
        public void Boot()
        {
            Runtime.Navigation.AddToMain(new NavigationItem()
            {
                Label = "Clients",
                Icon = FontAwesome.Users,
                Capability = "view-clients",
                Target = new List("client", "clients")
            });

            // The form widget passes false as its last flag, where the other three pass true.
            Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "client-form",
                "Client Form",
                "client",
                typeof(Models.Widgets.FormWidget),
                true,
                false));

            Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "client-quicknote",
                "Quicknote",
                "client",
                typeof(Models.Widgets.QuicknoteWidget),
                true,
                true));

            Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "client-activity",
                "Activity Log",
                "client",
                typeof(Models.Widgets.ActivityWidget),
                true,
                true));

            Runtime.Widgets.RegisterWidget(new RegisteredWidget(
                "client-children",
                "Sub Clients",
                "client",
                typeof(Models.Widgets.ChildrenWidget),
                true,
                true));
        }

        public void Register()
        {

        }
    }
}
