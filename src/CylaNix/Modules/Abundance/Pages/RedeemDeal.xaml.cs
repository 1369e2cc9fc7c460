/*
 * Scan starts a QR-only camera scan whose text goes to the view model's Load. The view model's
 * CurrentDeal, IsLoading and IsLoaded drive the deal item, busy indicator and redeem button
 * through bindings. Redeem calls the view model, and its BeginLoading, FinishedLoading,
 * DealRedeemed and ErrorLoading events switch the scan button and the title.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using Syncfusion.SfBusyIndicator.XForms;
using ZXing.Mobile;
using ZXing;

using CylaNix.Network;

using CylaNix.Modules.Abundance.Views;
using CylaNix.Modules.Abundance.ViewModels;
using CylaNix.Modules.Abundance.Models.FieldTypes;

namespace CylaNix.Modules.Abundance.Pages {
	using Task = System.Threading.Tasks.Task;

	/// <summary>
	/// Staff page: scan a deal QR code, show the deal, then redeem it. The view model may raise its
	/// events off the UI thread, so every handler marshals to the main thread.
	/// </summary>
	public class RedeemDeal : ContentPage {
		ViewModels.RedeemDeal ViewModel;

		Label titleLabel;
		Button scanButton;
		Button redeemButton;
		SfBusyIndicator busyIndicator;

		DealListItem dealInfo;

		public RedeemDeal() {
			titleLabel = new Label { Text = "Redeem Deal", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(2, 4, 2, 5), FontSize = 18 };
			scanButton = new Button { Text = "Scan", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.CenterAndExpand };
			// Starts disabled; the binding set below then ties IsEnabled to the view model's
			// IsLoaded.
			redeemButton = new Button { Text = "Redeem", IsEnabled = false, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.CenterAndExpand};
			busyIndicator = new SfBusyIndicator {
				AnimationType = AnimationTypes.Gear,
				Title = "Loading...",
				TitlePlacement = TitlePlacement.Bottom,
				IsBusy = true,
				EnableAnimation = true
			};

			this.Title = "Redeem Deal";

			ViewModel = new ViewModels.RedeemDeal();
			this.BindingContext = ViewModel;

			dealInfo = new DealListItem();
			// A BindingContext binding draws from the parent's context, so once inside the page
			// the item's context becomes ViewModel.CurrentDeal.
			dealInfo.SetBinding(BindableObject.BindingContextProperty, new Binding("CurrentDeal"));

			scanButton.Clicked += ScanButton_Clicked;

			busyIndicator.BindingContext = ViewModel;
			// Label.IsVisibleProperty here and Label.IsEnabledProperty below are VisualElement's
			// properties reached through Label, so they apply to these controls. IsBusy stays
			// true, and visibility alone shows or hides the indicator.
			busyIndicator.SetBinding(Label.IsVisibleProperty, new Binding("IsLoading"));

			redeemButton.BindingContext = ViewModel;
			redeemButton.SetBinding(Label.IsEnabledProperty, new Binding("IsLoaded"));
			redeemButton.Clicked += RedeemButton_Clicked;

			ViewModel.BeginLoading += ViewModel_BeginLoading;
			ViewModel.FinishedLoading += ViewModel_FinishedLoading;
			ViewModel.DealRedeemed += ViewModel_DealRedeemed;
			ViewModel.ErrorLoading += ViewModel_ErrorLoading;


			// The middle section uses StartAndExpand and takes the spare height, which keeps the
			// redeem section at the bottom.
			this.Content = new StackLayout() {
				Margin = new Thickness(5),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new StackLayout() {
						VerticalOptions = LayoutOptions.Start,
						Children = {
							titleLabel,
							scanButton
						}
					},
					new StackLayout() {
						VerticalOptions = LayoutOptions.StartAndExpand,
						Children = {
							dealInfo,
							busyIndicator
						}
					},
					new StackLayout() {
						VerticalOptions = LayoutOptions.End,
						Children = {
							redeemButton
						}
					},
				},
			};
		}

		/// <summary>
		/// StartScan is async void, so this handler returns at StartScan's first await without
		/// waiting for the scan.
		/// </summary>
		private async void ScanButton_Clicked(object sender, EventArgs e) {
			StartScan();
		}

		protected override void OnAppearing() {
			base.OnAppearing();
		}

		/// <summary>
		/// Shows confirmation for three seconds, then resets the title and allows a new scan; the
		/// scan button is turned off while loading and comes back here or on an error.
		/// </summary>
		private async void ViewModel_DealRedeemed(object sender, EventArgs e) {
			Device.BeginInvokeOnMainThread( async () => {
				titleLabel.Text = "Deal Redeemed!";
				// Awaiting inside the main-thread lambda frees the UI thread during the delay
				// instead of blocking it.
				await Task.Delay(3000);
				titleLabel.Text = "Redeem Deal";
				scanButton.IsEnabled = true;
			});
		}

		private async void RedeemButton_Clicked(object sender, EventArgs e) {
			// No outcome is handled here; the page reacts through the view-model event handlers.
			await ViewModel.Redeem();

		}

		private void ViewModel_BeginLoading(object sender, System.EventArgs e) {
			Device.BeginInvokeOnMainThread( () => {
				scanButton.IsEnabled = false;
			});
		}

		private void ViewModel_FinishedLoading(object sender, System.EventArgs e) {
			Device.BeginInvokeOnMainThread( () => {
				// Lays the deal item out again so it fits the newly bound deal.
				dealInfo.ForceLayout();
			});
		}

		/// <summary>
		/// An error turns the scan button back on, so a new code can be scanned.
		/// </summary>
		private void ViewModel_ErrorLoading(object sender, HTTPErrorEventArgs e) {
			Device.BeginInvokeOnMainThread( () => {
				scanButton.IsEnabled = true;
				// DisplayAlert is not awaited; the alert stays up while the lambda ends.
				DisplayAlert("Error", "Unable complete action: " + e.Message, "Close");
			});
		}

		private async void StartScan() {

			MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions();
            // Only QR codes are recognised; the scanner ignores other barcode formats.
            options.PossibleFormats = new List<BarcodeFormat> {
                BarcodeFormat.QR_CODE
            };

			MobileBarcodeScanner scanner = new MobileBarcodeScanner();

			Result result = await scanner.Scan(options);

            // A null result loads nothing and leaves the scan button as it was.
            if (result != null) {
				ViewModel.Load(result.Text);
            }
		}
	}
}
