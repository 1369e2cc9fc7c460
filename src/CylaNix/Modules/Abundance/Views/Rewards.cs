/*
 * Builds the reward tab and two row templates for reward data. RewardListItem lays out a reward's
 * picture, text and a progress bar, and Rewards uses it as the template for a pull-to-refresh list
 * over a view model built with "abundance_reward". RewardRedemptionListItem shows the same kind of
 * row with no progress bar, reading reward fields through a nested "reward" object. Each row binds
 * by property-name paths against its own item, so the item objects must expose those names.
 * Rewards reloads its list on every pull and raises OpenRedeemRewardModal when its Redeem button
 * is pressed.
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
	/// <summary>
	/// Row template: the list creates one per item and the item becomes its BindingContext, so
	/// every binding below is a path relative to one reward object.
	/// </summary>
	public class RewardListItem : ContentView
	{
		public RewardListItem()
		{

			Image picture = new Image { HeightRequest = 100, WidthRequest = 100, Aspect= Aspect.AspectFit, VerticalOptions = LayoutOptions.Start };
			// A dotted path walks nested properties, here the url of the item's picture object.
			picture.SetBinding(Image.SourceProperty, new Binding("picture.url"));

			Syncfusion.XForms.ProgressBar.SfLinearProgressBar progress_bar = new Syncfusion.XForms.ProgressBar.SfLinearProgressBar();
			progress_bar.Minimum = 0;
			// With a range of 0 to 100, redemption_progress works as a percentage: a value of 40
			// fills 40% of the bar.
			progress_bar.Maximum = 100;
			progress_bar.SetBinding(Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressProperty, new Binding("redemption_progress"));

			Label title = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
			title.SetBinding(Label.TextProperty, new Binding("title"));

			Label description = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize=12 };
			description.SetBinding(Label.TextProperty, new Binding("description"));

			Label expired_at = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 10 };
			expired_at.SetBinding(Label.TextProperty, new Binding("expires_at_text"));

			Label points = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = 10 };
			points.SetBinding(Label.TextProperty, new Binding("redemption_cost"));

			Label type = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = 10 };
			type.SetBinding(Label.TextProperty, new Binding("redemption_type"));

			// Title and description stack on top, with cost, type and expiry sharing one line
			// below them; expired_at takes the remaining width and sits at the end.
			StackLayout details = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = 2,
				
				Children = {
					title, description,
					new StackLayout { Orientation = StackOrientation.Horizontal,
						Children = {
							points, type, expired_at
						}
					}
				}				
			};


			// The picture and details sit together in an inner padded stack, with the progress bar
			// as a separate full-width child beneath it.
			StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions=LayoutOptions.FillAndExpand,
					Children = {
							new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 5, Children = { picture, details } },
							progress_bar
						}
				};

			// Only iOS and Android get the WhiteSmoke background; other platforms keep the
			// default. On Android, title, description and expiry text are forced to black, while
			// the points and type labels keep their default color.
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					layout.BackgroundColor = Color.WhiteSmoke;
					break;
				case Device.Android:
					layout.BackgroundColor = Color.WhiteSmoke;
					title.TextColor = Color.Black;
					description.TextColor = Color.Black;
					expired_at.TextColor = Color.Black;
					break;
			}

			Content = layout;
		}
	}

	/// <summary>
	/// Unlike RewardListItem, its item holds the reward as a nested object, with the amount, type
	/// and creation text as the item's own properties.
	/// </summary>
	public class RewardRedemptionListItem : ContentView
	{
		public RewardRedemptionListItem()
		{
			Image picture = new Image { HeightRequest = 100, WidthRequest = 100, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Start };
			picture.SetBinding(Image.SourceProperty, new Binding("reward.picture.url"));

			Label title = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
			title.SetBinding(Label.TextProperty, new Binding("reward.title"));

			Label description = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12 };
			description.SetBinding(Label.TextProperty, new Binding("reward.description"));

			Label created_at = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 10 };
			created_at.SetBinding(Label.TextProperty, new Binding("created_at_text"));

			Label points = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = 10 };
			// Shows redemption_amount in the spot where RewardListItem shows redemption_cost.
			points.SetBinding(Label.TextProperty, new Binding("redemption_amount"));

			Label type = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = 10 };
			type.SetBinding(Label.TextProperty, new Binding("redemption_type"));

			StackLayout details = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = 2,

				Children = {
					title, description,
					new StackLayout { Orientation = StackOrientation.Horizontal,
						Children = {
							points, type, created_at
						}
					}
				}
			};


			// Picture and details form the whole layout, with no inner wrapper and no progress
			// bar.
			StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 5, Children = { picture, details } };

			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					layout.BackgroundColor = Color.WhiteSmoke;
					break;
				case Device.Android:
					layout.BackgroundColor = Color.WhiteSmoke;
					title.TextColor = Color.Black;
					description.TextColor = Color.Black;
					created_at.TextColor = Color.Black;
					break;
			}

			Content = layout;
		}
	}

	/// <summary>
	/// Same structure as Deals, but rows use the RewardListItem template.
	/// </summary>
	class Rewards : Syncfusion.XForms.TabView.SfTabItem
	{
		Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh refresh;
		Syncfusion.ListView.XForms.SfListView listView;
		CylaNix.ViewModels.Object.List ViewModel;

		/// <summary>
		/// Carries no selected reward; a handler must find out what to redeem by itself.
		/// </summary>
		public event EventHandler OpenRedeemRewardModal;

		public Rewards()
		{
			ViewModel = new CylaNix.ViewModels.Object.List("abundance_reward");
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

			listView.ItemTemplate = new DataTemplate(typeof(RewardListItem));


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

			ViewModel.LoadObjects.Execute(null);
		}

		void RedeemButton_Clicked(object sender, EventArgs e)
		{
			OpenRedeemRewardModal?.Invoke(this, new EventArgs());
		}

		void Refresh_Refreshing(object sender, EventArgs e)
		{
			// The indicator is cleared as soon as Execute returns.
			refresh.IsRefreshing = true;
			ViewModel.LoadObjects.Execute(null);
			refresh.IsRefreshing = false;
		}
	}


}
