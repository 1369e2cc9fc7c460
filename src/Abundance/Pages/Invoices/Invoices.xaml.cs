/*
 * Shows the module's invoices in a pull-to-refresh list whose header switches between unpaid and
 * all invoices. The page's title and busy state are bound to the Invoices view model. Every reload
 * goes through the view model's Load method: when the page appears, when the filter changes, and
 * when the user pulls down. Tapping a row opens the Invoice detail page for that item.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Abundance.Cells;
using Abundance.Models;
using Abundance.ViewModels;

using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Syncfusion.SfPullToRefresh.XForms;

namespace Abundance.Pages.Invoices
{
	public class Invoices : ContentPage
	{
		Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh refresh;
		Syncfusion.ListView.XForms.SfListView listView;
		Abundance.ViewModels.Invoices ViewModel;

		private Module Module;

		public Invoices (Module module)
		{
			Module = module;

			ViewModel = new ViewModels.Invoices(module);
			BindingContext = ViewModel;

			// Grab the title
			SetBinding(Page.TitleProperty, new Binding("Title"));
			// Check to see if the progress bar has to show.
			SetBinding(Page.IsBusyProperty, new Binding("IsLoading"));

			// Override the title heading colors.
			((NavigationPage) Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
			((NavigationPage) Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);

			// Height auto-fit lets each InvoiceListItem row size itself to its own content.
			listView = new Syncfusion.ListView.XForms.SfListView
			{
				AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
				ItemSpacing = new Thickness(0,0,0,1),
				BackgroundColor = Color.FromHex(Module.settings["list_background_color"])
			};

			listView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single;
			// Assigned directly rather than bound, so the list keeps whichever collection object
			// InvoiceList references at this moment.
			listView.ItemsSource = ViewModel.InvoiceList;
			listView.IsStickyHeader = true;

			listView.SetBinding(Syncfusion.ListView.XForms.SfListView.IsBusyProperty, new Binding("IsLoading"));
			listView.ItemTapped += ListView_ItemTapped;
			listView.ItemTemplate = new DataTemplate(typeof(InvoiceListItem));
			// The header is produced by this factory, and each control it creates starts on index
			// 0, the "Unpaid" segment.
			listView.HeaderTemplate = new DataTemplate(() => {
				var filterOptions = new List<String>()
				{
					"Unpaid",
					"All"
				};

				var segmentedControl = new SfSegmentedControl()
				{
					ItemsSource = filterOptions,
					VisibleSegmentsCount = 2,
					SelectedIndex = 0,

					SelectionIndicatorSettings = new SelectionIndicatorSettings()
					{
						Position = SelectionIndicatorPosition.Bottom
					}
				};

				segmentedControl.SelectionChanged += async (s, e) => {
					// Index 0 is "Unpaid" and 1 is "All", so ShowPaid becomes true only when "All"
					// is selected.
					if (segmentedControl.SelectedIndex == 0) {
						ViewModel.ShowPaid = false;
					}
					else {
						ViewModel.ShowPaid = true;
					}

					await ViewModel.Load();
				};
				
				return segmentedControl;
			});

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
				TransitionMode = TransitionType.SlideOnTop,
				PullableContent = listView
			};

			refresh.Refreshing += Refresh_Refreshing;

			Content = refresh;
			// Load runs on every appearance, including when navigating back from an Invoice page,
			// so the list is fetched again each time.
			Appearing += Invoices_Appearing;
		}


		async void Invoices_Appearing(object sender, EventArgs e)
		{
			await ViewModel.Load();
		}


		async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			if (e.ItemData != null)
			{
				var selectedInvoice = e.ItemData as Models.Invoice;
				// Clearing the selection keeps the tapped row from staying highlighted when the
				// user comes back.
				listView.SelectedItem = null;

				// Passing false turns off the push animation.
				await Navigation.PushAsync(new Invoice(Module, selectedInvoice), false);
			}
		}


		async void Refresh_Refreshing(object sender, EventArgs e)
		{
			// The spinner stays visible until Load completes and is hidden again afterwards.
			refresh.IsRefreshing = true;

			await ViewModel.Load();

			refresh.IsRefreshing = false;
		}
	}
}
