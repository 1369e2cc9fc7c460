/*
 * Service provider whose Boot step adds one dashboard widget, a calendar keyed
 * "dashboard-calendar", to the runtime widget registry; Register does nothing.
 */
using System;
using CylaNix.App;
using CylaNix.Models.Calendar.Widgets;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Pages;
using Xamarin.Forms;

namespace CylaNix.Providers
{
    class CRMServiceProvider : Interfaces.IServiceProvider
    {
        public void Boot()
        {
           App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("dashboard-calendar", "Calendar", "dashboard", typeof(DashboardCalendarWidget), true, false));
        }

        public void Register()
        {
        }
    }
}
