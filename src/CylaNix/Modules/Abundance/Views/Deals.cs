/*
 * Shows a tab whose title and list come from a list view model built with "abundance_deal". A
 * pull-to-refresh container holds a Redeem button above a single-selection list of DealListItem
 * rows bound to the model's Objects collection. Objects are loaded once in the constructor and
 * again on every pull. Pressing Redeem only raises OpenRedeemDealModal for whoever has subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Plugin.Messaging;
using Plugin.PushNotification;
using Xamarin.Forms;
using ZXing.Mobile;
using ZXing;
using ZXing.Common;
using Syncfusion.XForms.PopupLayout;

namespace CylaNix.Modules.Abundance.Views
{
	class Deals : Syncfusion.XForms.TabView.SfTabItem
	{
		Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh refresh;
		Syncfusion.ListView.XForms.SfListView listView;
		CylaNix.ViewModels.Object.List ViewModel;

		/// <summary>
		/// Raised with empty EventArgs and no reference to a selected deal, so subscribers must
		/// work out what to redeem themselves; with no subscribers the null-conditional call does
		/// nothing.
		/// </summary>
		public event EventHandler OpenRedeemDealModal;

		public Deals()
		{
			ViewModel = new CylaNix.ViewModels.Object.List("abundance_deal");
			BindingContext = ViewModel;
			SetBinding(Syncfusion.XForms.TabView.SfTabItem.TitleProperty, new Binding("Title"));

			listView = new Syncfusion.ListView.XForms.SfListView()
			{
				AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
				ItemSpacing = new Thickness(0, 0, 0, 1),
				BackgroundColor = Color.White,
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
				ItemsSource = ViewModel.Objects
			};

			Button redeem_button = new Button { Text = "Redeem", HorizontalOptions = LayoutOptions.CenterAndExpand };
			redeem_button.Clicked += RedeemButton_Clicked;

			listView.ItemTemplate = new DataTemplate(typeof(DealListItem));


			refresh = new Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh()
			{
				PullingThreshold = 150,
				ProgressStrokeWidth = 5,
				RefreshContentWidth = 40,
				RefreshContentHeight = 40,
				RefreshContentThreshold = 20,
				IsRefreshing = false,
				TransitionMode = Syncfusion.SfPullToRefresh.XForms.TransitionType.SlideOnTop,
				PullableContent = new StackLayout { Children = { redeem_button, listView } }
			};

			refresh.Refreshing += Refresh_Refreshing;

			Content = refresh;

			// The list already points at ViewModel.Objects, so items added by this first load can
			// show without setting ItemsSource again.
			ViewModel.LoadObjects.Execute(null);
		}

		void RedeemButton_Clicked(object sender, EventArgs e)
		{
			OpenRedeemDealModal?.Invoke(this, new EventArgs());
		}

		void Refresh_Refreshing(object sender, EventArgs e)
		{
			// The indicator is switched off as soon as Execute returns.
			refresh.IsRefreshing = true;
			ViewModel.LoadObjects.Execute(null);
			refresh.IsRefreshing = false;
		}
	}
}
