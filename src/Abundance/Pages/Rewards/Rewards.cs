/*
 * Main rewards page. It binds to a ViewModels.Rewards view model and recolours the app's
 * navigation bar from the module passed in. A user who is registered when the page is built gets
 * the pull-to-refresh list and a History toolbar item. Any other user sees a login-or-register
 * view, and logging in from it switches to the same list. Tapping a reward opens its detail page.
 * A pull gesture or the AppConfig.ReloadRewards event reloads the list through ViewModel.Load.
 */
using System;
using System.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using CylaNix.Modules.Abundance.Views;
using Abundance.Models;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;

namespace Abundance.Pages.Rewards
{
    public class Rewards : ContentPage
    {
        SfPullToRefresh refresh;
        SfListView listView;
        private ViewModels.Rewards ViewModel;

        public Rewards(Abundance.Models.Module Module)
        {
            ViewModel = new ViewModels.Rewards();
            BindingContext = ViewModel;

            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IsBusyProperty, new Binding("IsLoading"));

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);

            // The label's own BindingContext is the current user, so "available_points" reads the
            // user's points, not a view-model property.
            var redemptionPoints = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                BindingContext = AppConfig.CurrentUser,
            };
            redemptionPoints.SetBinding(Label.TextProperty, new Binding("available_points"));

            listView = new SfListView()
            {
                BackgroundColor = Color.FromHex(Module.settings["list_background_color"]),
                AutoFitMode = AutoFitMode.Height,
                ItemSpacing = new Thickness(0, 0, 0, 1),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                ItemsSource = ViewModel.RewardList
            };
            // This binding and ItemsSource both use the view model, whose RewardList and IsLoading
            // drive the rows and the busy indicator.
            listView.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoading"));
            listView.ItemTapped += ListView_ItemTapped;
            listView.ItemTemplate = new DataTemplate(typeof(RewardListItem));

            refresh = new SfPullToRefresh
            {
                //Specify threshold distance to trigger pull to refresh
                PullingThreshold = 150,
                // Specify progress stroke width and colors
                ProgressStrokeWidth = 5,
                ProgressBackgroundColor = Color.FromHex(Module.color),
                ProgressStrokeColor = Color.FromHex(Module.textColor),
                //specify refresh content dimensions
                RefreshContentWidth = 40,
                RefreshContentHeight = 40,
                //Specify threshold distance to show refresh content
                RefreshContentThreshold = 20,
                IsRefreshing = false,
                TransitionMode = TransitionType.Push,
                PullableContent = new StackLayout
                {
                    Children = {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children = {
                                    new Label
                                    {
                                        BackgroundColor = Color.FromHex(Module.settings["reward_background_color"]),
                                        TextColor = Color.FromHex(Module.settings["reward_text_color"]),
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Text = "Available Points:",
                                    },
                                    redemptionPoints,
                                },
                                Margin = new Thickness(10),
                            },
                            listView
                        }
                }
            };

            refresh.Refreshing += Refresh_Refreshing;

            // Registration is checked only once, here. The Appearing refresh of the user is
            // attached only in this branch, so a user who logs in through the login view does not
            // get it.
            if (AppConfig.IsUserRegistered())
            {
                SetupUserUI();
                Appearing += async (s, e) => await AppConfig.CurrentUser.Refresh();
            }
            else
            {
                var login = new Abundance.Views.LoginOrRegister(false, false, "Login or Register to redeem rewards!");
                // After a successful login, the handler replaces the login view with the list and
                // loads rewards.
                login.UserLoggedIn += Signup_UserLoggedIn;
                this.Content = login;
            }
            // Subscribes to a shared static event while the page is shown, so closed pages are not
            // kept alive. The handler also runs when no pull gesture happened.
            Appearing += (s, e) => AppConfig.ReloadRewards += Refresh_Refreshing;
            Disappearing += (s, e) => AppConfig.ReloadRewards -= Refresh_Refreshing;
        }

        /// <summary>
        /// Setting Content before awaiting Load makes the list visible at once, with its busy
        /// indicator bound to IsLoading during the load.
        /// </summary>
        async void SetupUserUI()
        {
            Content = refresh;
            ToolbarItems.Add(new ToolbarItem("History", "", delegate ()
            {
                RewardHistory page = new RewardHistory();
                // PushAsync is not awaited and runs without animation.
                Navigation.PushAsync(page, false);
            }));
            await ViewModel.Load();
        }

        private void Signup_UserLoggedIn(object sender, EventArgs e)
        {
            this.SetupUserUI();
        }

        /// <summary>
        /// Taps from unregistered users are ignored. Setting SelectedItem to null clears the
        /// highlight so the row doesn't stay selected after coming back.
        /// </summary>
        private async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if(AppConfig.IsUserRegistered())
            {
                Abundance.Models.Reward reward = e.ItemData as Abundance.Models.Reward;

                listView.SelectedItem = null;

                Reward page = new Reward(reward);
                await this.Navigation.PushAsync(page, false);
            }
        }

        /// <summary>
        /// The indicator is switched on here explicitly because this handler also runs from
        /// AppConfig.ReloadRewards, when no pull gesture started it.
        /// </summary>
        private async void Refresh_Refreshing(object sender, EventArgs e)
        {
            refresh.IsRefreshing = true;
            await ViewModel.Load();

            refresh.IsRefreshing = false;
        }
    }
}
