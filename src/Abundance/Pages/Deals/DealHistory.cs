/*
 * Shows the signed-in user's deal redemptions under an "Available Points" figure, inside a
 * pull-to-refresh wrapper. Both views read from AppConfig.CurrentUser. Pulling down awaits that
 * user's Refresh, so the redemptions and points update in place rather than being rebuilt.
 */
using System;
using Xamarin.Forms;
using CylaNix.Modules.Abundance.Views;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;

namespace Abundance.Pages.Deals
{
    public class DealHistory : ContentPage
    {
        SfPullToRefresh refresh;
        SfListView listView;
		public DealHistory()
		{
			this.Title = "Deal History";
			// ItemsSource is taken from CurrentUser.deal_redemptions once, here, and is not
			// reassigned on refresh.
			listView = new SfListView()
			{
				BackgroundColor = Color.White,
				AutoFitMode = AutoFitMode.DynamicHeight,
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
				ItemsSource = AppConfig.CurrentUser.deal_redemptions,
				ItemSpacing = new Thickness(0,0,0,1),
			};
			var points = new Label()
			{
				HorizontalOptions = LayoutOptions.Start
			};
			// The binding context is the user object itself, so the label shows available_points
			// from that same object.
			points.BindingContext = AppConfig.CurrentUser;
			points.SetBinding(Label.TextProperty, "available_points");

			listView.ItemTemplate = new DataTemplate(typeof(DealRedemptionListItem));
            // Both casts assume the app's MainPage is a NavigationPage. The spinner copies the bar
            // colors that are set when this page is built.
            refresh = new SfPullToRefresh()
            {
                PullingThreshold = 150,
                ProgressStrokeWidth = 5,
                ProgressBackgroundColor = ((NavigationPage)Application.Current.MainPage).BarBackgroundColor,
                ProgressStrokeColor = ((NavigationPage)Application.Current.MainPage).BarTextColor,
                RefreshContentWidth = 40,
                RefreshContentHeight = 40,
                RefreshContentThreshold = 20,
                IsRefreshing = false,
                TransitionMode = TransitionType.Push,
				
                PullableContent = new StackLayout{
					Children = {
						new StackLayout{
							Orientation= StackOrientation.Horizontal,
							Margin = new Thickness(10),
							Children = {
								new Label{
									HorizontalOptions = LayoutOptions.StartAndExpand,
									Text = "Available Points:"
								},
								points
							}
						},
						listView
					}
            }
            };
			
			refresh.Refreshing += Refresh_Refreshing;
			Content = refresh;
		}
		async private void Refresh_Refreshing(object sender, EventArgs e)
		{
			// The page and list busy flags are raised before the await and lowered after it in
			// reverse order, while the spinner is shown during the user refresh.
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
