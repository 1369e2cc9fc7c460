/*
 * Lists the deals held by a Deals view model and opens a Deal detail page when an item is tapped.
 * The page title and busy state are bound to the view model's Title and IsLoading. All reloads go
 * through LoadData, which runs on every appearance, on pull-to-refresh, and whenever AppConfig
 * raises ReloadDeals while the page is visible. Each appearance also refreshes the current user if
 * one is registered.
 */
using System;
using System.Threading.Tasks;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Abundance.Cells;
using CylaNix.Modules.Abundance.Views;
using Syncfusion.SfPullToRefresh.XForms;
using Abundance.ViewModels;

namespace Abundance.Pages.Deals
{
    public class Deals : ContentPage
    {
        SfPullToRefresh refresh;
		SfListView listView;

		Abundance.ViewModels.Deals ViewModel;

		public Deals(Models.Module Module)
		{
			ViewModel = new ViewModels.Deals();
			BindingContext = ViewModel;
			// These bindings resolve against the view model set as BindingContext on the line
			// above.
			SetBinding(Page.TitleProperty, new Binding("Title"));
			SetBinding(Page.IsBusyProperty, new Binding("IsLoading"));
			((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
			((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);

			// The bar colors set just above apply to the whole NavigationPage, so they remain
			// after this page is left.
			listView = new SfListView()
			{
				BackgroundColor = Color.FromHex(Module.settings["list_background_color"]),
				AutoFitMode = AutoFitMode.DynamicHeight,
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
				ItemsSource = ViewModel.DealList,
				ItemSpacing = new Thickness(0, 0, 0, 1),
			};
			// The list's busy indicator follows the same IsLoading flag as the page.
			listView.SetBinding(SfListView.IsBusyProperty, "IsLoading");

			listView.ItemTapped += ListView_ItemTapped;
			listView.ItemTemplate = new DataTemplate(typeof(DealListItem));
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
			Content = refresh;
			// This is checked once, at construction, so the History button appears only if the
			// user was registered when the page was built.
			if (AppConfig.IsUserRegistered())
			{
				ToolbarItems.Add(new ToolbarItem("History", "", () => {
					var detail = new DealHistory();
					Navigation.PushAsync(detail, false);
				}));
			}
			// The handler is held only while the page is shown, so AppConfig keeps no closed page
			// alive; on appearing the page loads its data anyway.
			Appearing += (s, e) => AppConfig.ReloadDeals += Refresh_Refreshing;
			Disappearing += (s, e) => AppConfig.ReloadDeals -= Refresh_Refreshing;
			// Added after the ReloadDeals subscription above; Appearing handlers run in the order
			// they were added.
			Appearing += Deals_Appearing;
		}

		async void Deals_Appearing(object sender, EventArgs e)
		{
			await LoadData();
			if (AppConfig.IsUserRegistered())
			{
				await AppConfig.CurrentUser.Refresh();
			}
		}

		async Task LoadData()
		{
			await ViewModel.Load();
		}

		async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			var item = e.ItemData as Models.Deal;
			// Clearing SelectedItem before navigating leaves no item marked when the user comes
			// back.
			listView.SelectedItem = null;
			await Navigation.PushAsync(new Pages.Deals.Deal(item), false);
		}
		/// <summary>
		/// Shared by the pull gesture and the ReloadDeals event. Setting IsRefreshing here also
		/// shows the spinner when a reload was not started by a pull.
		/// </summary>
		async void Refresh_Refreshing(object sender, EventArgs e)
		{
			refresh.IsRefreshing = true;
			await LoadData();
			refresh.IsRefreshing = false;
		}
	}
}
