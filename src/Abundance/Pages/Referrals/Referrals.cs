/*
 * Shows the referral list from ViewModels.Referrals in a pull-to-refresh list coloured from the
 * module, with a New toolbar button that opens NewReferral. The view model is the binding context
 * for the title, the busy state and the list items. A registered user gets the list and an
 * immediate load. Anyone else first sees a login-or-register view, and the same list-and-load path
 * runs once that view raises UserLoggedIn.
 */
using System;
using System.Linq;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using Abundance.Views;

namespace Abundance.Pages.Referrals
{
    public class Referrals : ContentPage
    {
        ViewModels.Referrals ViewModel;
		SfPullToRefresh refresh;
		Syncfusion.ListView.XForms.SfListView listView;
        Models.Module Module;
        public Referrals(Models.Module module)
        {
			Module = module;
             ViewModel = new ViewModels.Referrals();

            BindingContext = ViewModel;
            SetBinding(TitleProperty, new Binding("Title"));
            // IsLoading drives both the page's busy state here and the list's own busy indicator
            // below.
            SetBinding(IsBusyProperty, new Binding("IsLoading"));
			(Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarBackgroundColor = Color.FromHex(Module.color);
			(Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarTextColor = Color.FromHex(Module.textColor);

			listView = new Syncfusion.ListView.XForms.SfListView()
			{
				BackgroundColor = Color.FromHex(Module.settings["list_background_color"]),
				ItemSize = 60,
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
				ItemsSource = ViewModel.ReferralList,
				ItemSpacing = new Thickness(0,0,0,1),
			};

			listView.SetBinding(Syncfusion.ListView.XForms.SfListView.IsBusyProperty, new Binding("IsLoading"));

			listView.ItemTemplate = new DataTemplate(typeof(Cells.ReferralListItem));

            refresh = new SfPullToRefresh()
            {
                PullingThreshold = 150,
                ProgressStrokeWidth = 5,
                ProgressBackgroundColor = Color.FromHex(Module.color),
                ProgressStrokeColor = Color.FromHex(Module.textColor),
                RefreshContentWidth = 40,
                RefreshContentHeight = 40,
                RefreshContentThreshold = 20,
                IsRefreshing = false,
                TransitionMode = TransitionType.Push,
                PullableContent = listView
            };
            refresh.Refreshing += Refresh_Refreshing;

			ToolbarItems.Add(new ToolbarItem
			{
				Text = "New",
				Icon = "",
				Command = new Command(() =>
				{
                    var new_page = new NewReferral(Module);
                    // Checked when New is tapped rather than when the page is built, so a user who
                    // logged in on this page still gets the list reloaded after a save.
                    if (AppConfig.IsUserRegistered())
                    {
                        new_page.ObjectSaved += (s, e) => {
                            ViewModel.Load();
                        };
                    }
                    Navigation.PushAsync(new_page, false);
				})
			});

            if (AppConfig.IsUserRegistered())
            {
                Content = refresh;
                ViewModel.Load();
            }else{
                var login = new Views.LoginOrRegister(false, false, "Login or Register to track referrals and get rewards!");
                login.UserLoggedIn += Signup_UserLoggedIn;
                Content = login;
            }
        }

        void Signup_UserLoggedIn(object sender, EventArgs e)
        {
            Content = refresh;
            ViewModel.Load();
        }
        /// <summary>
        /// Handles a pull on the list by calling ViewModel.Load between setting the spinner flag on
        /// and off; the results reach the list through the bound ReferralList.
        /// </summary>
        private void Refresh_Refreshing(object sender, EventArgs e)
        {
            refresh.IsRefreshing = true;
            ViewModel.Load();
            refresh.IsRefreshing = false;
        }
    }
}
