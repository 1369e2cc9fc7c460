/*
 * Shows one referral as a row with a single read-only star, coloured by the item's StatusColor,
 * beside its Title and Status text on the referrals module's list colours. The rating settings
 * hold the StatusColor bindings, so OnBindingContextChanged hands the row's context to them each
 * time it changes.
 */
using System.Linq;
using Xamarin.Forms;
using Syncfusion.SfRating.XForms;
using Abundance.Models;

namespace Abundance.Cells
{
	class ReferralListItem : ContentView
	{
		SfRatingSettings settings;
		SfRating rating;
		Label title;
		Label status;
		StackLayout referralInfo;
		public ReferralListItem()
		{
			settings = new SfRatingSettings()
			{
				UnRatedFill = Color.White,
			};
			title = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
			status = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12 };
			// First throws if no module has the slug "referrals".
			Module module = AppConfig.Modules.Where(x => x.Slug == "referrals").First();

			settings.SetBinding(SfRatingSettings.RatedFillProperty, new Binding("StatusColor"));
			settings.SetBinding(SfRatingSettings.RatedStrokeProperty, new Binding("StatusColor"));
			// With one item, a value of 1 and exact precision, the star is fully rated, so only
			// its colour varies between rows.
			rating = new SfRating()
			{
				ReadOnly = true,
				Precision = Precision.Exact,
				Value = 1,
				ItemCount = 1,
				ItemSize = 40,
				RatingSettings = settings,
				Margin = new Thickness(5),
			};

			title.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			title.SetBinding(Label.TextProperty, new Binding("Title"));
			status.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			status.SetBinding(Label.TextProperty, new Binding("Status"));

			referralInfo = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(2),
				Children = { title, status }
			};
			Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(5),
				HeightRequest = 50,
				BackgroundColor = Color.FromHex(module.settings["list_item_background_color"]),
				Children = { rating, referralInfo }
			};
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// This runs on every context change, so a reused row's star takes the new item's
			// StatusColor.
			settings.BindingContext = BindingContext;
		}
	}
}
