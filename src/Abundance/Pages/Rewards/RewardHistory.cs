/*
 * Lists the current user's reward redemptions under an "Available Points" header, inside a
 * pull-to-refresh container. Pulling past the threshold awaits CurrentUser.Refresh, and the page
 * and list show busy until it completes. The points label binds to the user object, and the list
 * uses the redemptions collection the user held when the page was built. The refresh indicator
 * copies its colours from the app's main NavigationPage bar.
 */
using System;
using Abundance.Models;
using CylaNix.Modules.Abundance.Views;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;

namespace Abundance.Pages.Rewards
{
    public class RewardHistory : ContentPage
    {
        SfPullToRefresh refresh;
        SfListView listView;

        public RewardHistory()
        {
            Title = "Reward History";
            listView = new SfListView()
            {
                BackgroundColor = Color.White,
                AutoFitMode = AutoFitMode.Height,
                ItemSpacing = new Thickness(0, 0, 0, 1),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                ItemsSource = AppConfig.CurrentUser.reward_redemptions
            };
            listView.ItemTemplate = new DataTemplate(typeof(RewardRedemptionListItem));

            var redemptionPoints = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                BindingContext = AppConfig.CurrentUser,
            };
            redemptionPoints.SetBinding(Label.TextProperty, new Binding("available_points"));


            // PullingThreshold 150 is how far the content must be pulled before Refreshing fires.
            // The indicator is 40×40 and appears after 20 units of pull.
            refresh = new SfPullToRefresh
            {
                //Specify threshold distance to trigger pull to refresh
                PullingThreshold = 150,
                // Specify progress stroke width and colors
                ProgressStrokeWidth = 5,
                ProgressBackgroundColor = ((NavigationPage)Application.Current.MainPage).BarBackgroundColor,
                ProgressStrokeColor = ((NavigationPage)Application.Current.MainPage).BarTextColor,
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

            Content = refresh;
        }

        /// <summary>
        /// The refresh indicator and both busy flags stay on for the whole await and are switched
        /// off only after CurrentUser.Refresh completes.
        /// </summary>
        private async void Refresh_Refreshing(object sender, EventArgs e)
        {
            IsBusy = true;
            listView.IsBusy = true;

            refresh.IsRefreshing = true;

            await AppConfig.CurrentUser.Refresh();

            refresh.IsRefreshing = false;
            listView.IsBusy = false;
            IsBusy = false;
        }
    }
}
