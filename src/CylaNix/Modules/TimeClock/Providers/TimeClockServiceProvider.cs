/*
 * Boot adds a "TimeCard" item to the main navigation, available only with the "view-time-entries"
 * capability. It also registers the dashboard time-entry widget under "timeclock-widget". Register
 * does nothing.
 */
using System;
using Xamarin.Forms;

using static CylaNix.App.Runtime;
using CylaNix.Models;

using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.TimeClock.Models.Widgets;
namespace CylaNix.Modules.TimeClock.Providers
{
    class TimeClockServiceProvider : CylaNix.Interfaces.IServiceProvider
    {
        /// <summary>
        /// Boot builds the target TimeCard page once, and the navigation item keeps that instance.
        /// </summary>
        public void Boot()
        {
            //Register widgets
            Navigation.AddToMain(new NavigationItem { Label = "TimeCard", Icon = FontAwesome.Clock, Capability = "view-time-entries", Target = new CylaNix.Modules.TimeClock.Pages.TimeCard() });

            Widgets.RegisterWidget(new CylaNix.Models.InterfaceBuilder.Widgets.RegisteredWidget("timeclock-widget", "TimeClock", "dashboard", typeof(CylaNix.Modules.TimeClock.Models.Widgets.DashboardTimeEntryWidget), true, true));
        }

        public void Register()
        {
        }
    }
}
