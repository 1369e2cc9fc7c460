/*
 * Shows a page where a user scans a QR code for a reward, sees the loaded reward and redeems it.
 * The scanned text goes to the RedeemReward view model's Load. The view model's begin, finish,
 * error and redemption events then drive the page, and each handler makes its UI changes on the
 * main thread. The busy indicator and the redeem button are bound to the view model's IsLoading
 * and IsLoaded, so they follow the load state without handler code. Scanning is switched off when
 * a load begins and is switched back on only by a redemption or an error, not when loading
 * finishes.
 */
using System;
using Xamarin.Forms;
using Syncfusion.SfBusyIndicator.XForms;
using ZXing.Mobile;
using ZXing;
using System.Collections.Generic;

namespace CylaNix.Modules.Abundance.Pages
{
	public class RedeemReward : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also set as the page's BindingContext, so every
        /// property-path binding below resolves against it.
        /// </summary>
        ViewModels.RedeemReward ViewModel;

        Label titleLabel;
        Button scanButton;
        Button redeemButton;
        SfBusyIndicator busyIndicator;
        Views.RewardListItem rewardInfo;

        public RedeemReward()
        {
            titleLabel = new Label
            {
                Text = "Redeem Reward",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(2, 4, 2, 5),
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            scanButton = new Button
            {
                Text = "Scan",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // Starts disabled; the IsLoaded binding below turns it on once a reward is loaded and
            // off again when the view model clears CurrentReward.
            redeemButton = new Button
            {
                Text = "Redeem",
                IsEnabled = false,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            // IsBusy stays true for the page's lifetime; whether the gear shows is decided only by
            // the IsLoading binding set later.
            busyIndicator = new SfBusyIndicator
            {
                AnimationType = AnimationTypes.Gear,
                Title="Loading...",
                TitlePlacement = TitlePlacement.Bottom,
                IsBusy = true,
                EnableAnimation = true,
            };

            Title = "Redeem Reward";

            ViewModel = new ViewModels.RedeemReward();

            BindingContext = ViewModel;

            rewardInfo = new Views.RewardListItem();
            // The list item's BindingContext follows CurrentReward on the view model, so it
            // displays whichever reward was last loaded.
            rewardInfo.SetBinding(BindingContextProperty, "CurrentReward");

            scanButton.Clicked += ScanButton_Clicked;

            busyIndicator.BindingContext = ViewModel;
            busyIndicator.SetBinding(IsVisibleProperty, "IsLoading");

            redeemButton.BindingContext = ViewModel;
            redeemButton.SetBinding(IsEnabledProperty, "IsLoaded");
            redeemButton.Clicked += RedeemButton_Clicked;

            ViewModel.BeginLoading += ViewModel_BeginLoading;
            ViewModel.FinishedLoading += ViewModel_FinishedLoading;

            ViewModel.RewardRedeemed += ViewModel_RewardRedeemed;

            // The view model calls OnErrorLoading from inside Task.Run work, which is one reason
            // every handler here posts its UI changes through Device.BeginInvokeOnMainThread.
            ViewModel.ErrorLoading += ViewModel_ErrorLoading;

            Content = new StackLayout
            {
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Start,
                        Children =
                        {
                            titleLabel,
                            scanButton
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Children =
                        {
                            rewardInfo,
                            busyIndicator,
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.End,
                        Children =
                        {
                            redeemButton,
                        }
                    }
                }
            };
        }

        void ScanButton_Clicked(object sender, EventArgs e)
        {
            StartScan();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void ViewModel_RewardRedeemed(object sender, EventArgs e)
        {
            // By the time this runs, the view model's OnRewardRedeemed has already finished on the
            // main thread and cleared CurrentReward, so the redeem button is already off. The
            // confirmation shows for 3000 ms before the title is restored and scanning is allowed
            // again.
            Device.BeginInvokeOnMainThread(async () =>
            {
                titleLabel.Text = "Reward Redeemed!";
                await System.Threading.Tasks.Task.Delay(3000);
                titleLabel.Text = "Redeem Reward";
                scanButton.IsEnabled = true;
            });
        }

        /// <summary>
        /// Success or failure reaches the page only through the RewardRedeemed and ErrorLoading
        /// events, not through this awaited call.
        /// </summary>
        async void RedeemButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.Redeem();
        }

        void ViewModel_BeginLoading(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Scanning is disabled while a load runs so two loads cannot overwrite the codes
                // at once. It is enabled again in the redemption and error handlers.
                scanButton.IsEnabled = false;
            });
        }

        void ViewModel_FinishedLoading(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Makes the reward view lay out again after its bound reward has been replaced.
                rewardInfo.ForceLayout();
            });
        }

        void ViewModel_ErrorLoading(object sender, CylaNix.Network.HTTPErrorEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                scanButton.IsEnabled = true;
                // The alert is not awaited, so the handler returns while the dialog is still
                // showing.
                DisplayAlert("Error", "Unable complete action: " + e.Message, "Close");
            });
        }

        async void StartScan()
        {
            // Recognition is limited to QR codes only.
            var options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<BarcodeFormat>
                {
                    BarcodeFormat.QR_CODE
                },
            };

            var scan = new MobileBarcodeScanner();
            var result = await scan.Scan(options);

            // When Scan returns null, Load is not called and the page stays as it was, with
            // scanning still enabled.
            if (result != null)
                ViewModel.Load(result.Text);
        }
    }
}
