/*
 * Builds a read-only detail screen for one deal, stacked in a scroll view: an optional header
 * image, the description, a QR code, and a share button when the platform supports sharing. All
 * colors come from the settings of the first configured module whose slug is "deals", so that
 * module and its color keys must exist before the page is built.
 */
using System;
using System.Linq;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Abundance.Cells;
using Plugin.Share;
using Abundance.Pages;
using Syncfusion.Barcode.Engine.XForms;
using Syncfusion.SfBarcode.XForms;
using Plugin.Share.Abstractions;
using Abundance.Models;
using Syncfusion.SfPullToRefresh.XForms;
using CylaNix.Modules.Abundance.Views;

namespace Abundance.Pages.Deals
{
    public class Deal : ContentPage
    {
		Models.Deal CurrentDeal;
        public Deal(Models.Deal deal)
		{
			CurrentDeal = deal;
			// First() throws if no module has the slug "deals", so this page cannot be built
			// without that module.
			var CurrentModule = AppConfig.Modules.Where(x => x.Slug == "deals").First();
			Title = CurrentDeal.title;
			BackgroundColor = Color.FromHex(CurrentModule.settings["deal_background_color"]);
			StackLayout detailLayout = new StackLayout();
			detailLayout.Padding = 0;
			detailLayout.Margin = 0;
			detailLayout.Spacing = 0;
			if (CurrentDeal.picture != null)
			{
				// The -20 top margin pulls the 200-high image up over the top edge of the stack.
				detailLayout.Children.Add(new CachedImage()
				{
					HeightRequest = 200,
					Source = CurrentDeal.picture.url,
					Aspect = Aspect.AspectFill,
					Margin = new Thickness(0, -20, 0, 0)
				});

			}
			detailLayout.Children.Add(new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Text = CurrentDeal.description,
				TextColor = Color.FromHex(CurrentModule.settings["deal_text_color"]),
				Margin = new Thickness(10, 5),
			});
			QRBarcodeSettings qrSettings = new QRBarcodeSettings() { XDimension = 6 };
			SfBarcode barcode = new SfBarcode()
			{
				BackgroundColor = Color.FromHex(CurrentModule.settings["deal_background_color"]),
				Text = CurrentDeal.uuid,
				ShowText = false,
				Symbology = BarcodeSymbolType.QRCode,
				SymbologySettings = qrSettings
			};
			// Registered users get a code carrying both values: uuid "abc" and token "t1" give
			// "abc:t1". Other users get the bare uuid.
			if (AppConfig.IsUserRegistered())
			{
				barcode.Text = CurrentDeal.uuid + ":" + AppConfig.UserToken;
			}
			detailLayout.Children.Add(barcode);
			if (CrossShare.IsSupported)
			{
				Button shareButton = new Button{
					Text = "Share!",
					BackgroundColor = Color.FromHex(CurrentModule.settings["button_background_color"]),
					TextColor = Color.FromHex(CurrentModule.settings["button_text_color"]),
					Margin = new Thickness(10, 5),
					};
				// When tapped, the handler sends the deal's title, description and share_url to
				// the platform share sheet under the chooser title "Share Deal!".
				shareButton.Clicked += async (s, e) => {
					var request = new ShareMessage();
					request.Title = CurrentDeal.title;
					request.Text = CurrentDeal.description;
					request.Url = CurrentDeal.share_url;
					var options = new ShareOptions();
					options.ChooserTitle = "Share Deal!";
					await CrossShare.Current.Share(request, options);
				};
				detailLayout.Children.Add(shareButton);
			}

			// The ScrollView lets a long description scroll instead of being cut off.
			var scrollView = new ScrollView
			{
				Content = detailLayout
			};
			Content = scrollView;
        }
    }
}
