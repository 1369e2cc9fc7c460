/*
 * Hosts the app shell: a popover menu on the left and a detail area that starts on the splash
 * page, with the page shown in the detail area changing as app events arrive. Taps in the menu,
 * the end of startup, login and logout each swap the detail page or do follow-up work. The login
 * check runs each time the shell appears, and again after logout.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using CylaNix.Models;

namespace CylaNix.Pages
{
	
    public class MainPage : MasterDetailPage
    {
		
        public MainPage()
        {
            MasterBehavior = MasterBehavior.Popover;
            Master = new MasterPage();
            Detail = new NavigationPage(new SplashPage());
            (Master as MasterPage).OpenPage += (sender, e) => {
                // A new NavigationPage is built for each tap, so the back stack of the previously
                // shown page is discarded. Closing the popover afterwards reveals the chosen page.
                Detail = new NavigationPage(e.Target);
                IsPresented = false;
            };
            App.Runtime.StartupComplete += (sender, e) =>
            {
                // With no main navigation items, the splash page stays as the detail page.
                if (App.Runtime.Navigation.GetMainNavigationItems().Count > 0)
                {
                    NavigationItem navigationItem = App.Runtime.Navigation.GetMainNavigationItems().First();
                    Detail = new NavigationPage(navigationItem.Target);
                }
            };
            App.Runtime.Auth.LoginSuccessful += async (sender, e) =>
            {
                
                // The configuration fetch runs on a worker thread so the login event handler does
                // not block the UI thread.
                await System.Threading.Tasks.Task.Run(() => {
                    App.Settings.GetAppConfig();
                });
                
            };
            App.Runtime.Auth.LogoutSuccessful += (sender, e) =>
            {
                // The splash page goes back into the detail area before the login check, so the
                // previous user's screens are no longer shown.
                Detail = new NavigationPage(new SplashPage());
                App.Runtime.Auth.CheckLogin(this);
            };
        }
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
            App.Runtime.Auth.CheckLogin(this);
		}

    }
		
}
