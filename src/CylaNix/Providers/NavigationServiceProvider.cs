/*
 * Service provider whose Boot step adds two navigation entries. Dashboard goes to the main menu as
 * the first item and needs view-dashboard. Settings goes to the secondary menu and needs
 * view-profile.
 */
using System;
using CylaNix.App;
using CylaNix.Models;
using CylaNix.Pages;
using Xamarin.Forms;

namespace CylaNix.Providers
{
    class NavigationServiceProvider : Interfaces.IServiceProvider
    {
        public void Boot()
        {
            Runtime.Navigation.AddToMain(new NavigationItem() { Label = "Dashboard", Icon = FontAwesome.Tachometer, Capability = "view-dashboard", Target = new Dashboard("dashboard", 1), IsFirst = true });
            Runtime.Navigation.AddToSecondary(new NavigationItem() { Label = "Settings", Icon = FontAwesome.Cogs, Capability = "view-profile", Target = new SettingsPage() });
        }

        public void Register()
        {
        }
    }
}
