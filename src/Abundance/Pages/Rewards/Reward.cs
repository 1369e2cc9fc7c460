/*
 * Shows one reward: its title, optional picture and description, followed by a redemption area. If
 * the current user's available points cover the redemption cost, a QR code carries the reward's
 * identity. Otherwise a circular progress bar shows how close the user is. Everything is set once
 * in the constructor with no bindings, so the page shows the values held at that moment. Colours
 * come from the settings of the "rewards" module.
 */
using System;
using System.Linq;
using Abundance.Models;
using Syncfusion.SfBarcode.XForms;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace Abundance.Pages.Rewards
{
    public class Reward : ContentPage
    {
        private Abundance.Models.Reward CurrentReward;

        public Reward(Abundance.Models.Reward reward)
        {
            CurrentReward = reward;
            // First throws when no module has the slug "rewards".
            var Module = AppConfig.Modules.Where(x => x.Slug == "rewards").First();

            Title = CurrentReward.title;
            BackgroundColor = Color.FromHex(Module.settings["reward_background_color"]);

            var stackLayout = new StackLayout { Margin = new Thickness(0) };
            stackLayout.Padding = 0;
            stackLayout.Spacing = 0;

            if (CurrentReward.picture != null)
                stackLayout.Children.Add(new FFImageLoading.Forms.CachedImage { HeightRequest = 200, Source = CurrentReward.picture.url, Aspect = Aspect.AspectFill, Margin = new Thickness(0, -20, 0, 0) });

            stackLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.FromHex(Module.settings["reward_text_color"]),
                Text = CurrentReward.description,
                Margin = new Thickness(10, 5)
            });

            // XDimension sets the size of each QR module, so a larger value draws a larger code.
            var barcodeSettings = new QRBarcodeSettings()
            {
                XDimension = 6
            };

            // Equal counts as enough. For example, 100 points against a cost of 100 shows the QR
            // code, while 99 points shows the progress bar.
            if (AppConfig.CurrentUser.available_points >= CurrentReward.redemption_cost)
            {
                var barcode = new SfBarcode
                {
                    BackgroundColor = Color.FromHex(Module.settings["reward_background_color"]),
                    Text = CurrentReward.uuid,
                    ShowText = false,
                    Symbology = BarcodeSymbolType.QRBarcode,
                    SymbologySettings = barcodeSettings
                };
                // A registered user's code encodes "<uuid>:<token>", while other users get only
                // the reward's uuid.
                if (AppConfig.IsUserRegistered())
                {
                    barcode.Text = CurrentReward.uuid + ":" + AppConfig.UserToken;
                }
                stackLayout.Children.Add(barcode);
            }
            else
            {
                // The range 0–100 means redemption_progress is drawn as a percentage. For example,
                // a value of 40 fills 40% of the circle.
                var progressBar = new SfCircularProgressBar()
                {
                    Minimum = 0,
                    Maximum = 100,
                    Progress = CurrentReward.redemption_progress,
                    BackgroundColor = Color.FromHex(Module.settings["reward_background_color"]),
                    ProgressColor = Color.FromHex(Module.settings["reward_text_color"]),
                };
                stackLayout.Children.Add(progressBar);
                stackLayout.Children.Add(new Label
                {
                    TextColor = Color.FromHex(Module.settings["reward_text_color"]),
                    Text = "Almost There!",
                    Margin = new Thickness(10, 5)
                });
                stackLayout.Children.Add(new Label
                {
                    TextColor = Color.FromHex(Module.settings["reward_text_color"]),
                    Text = "Earn more points to redeem this reward.",
                    Margin = new Thickness(10, 5)
                });
            }

            Content = stackLayout;
        }
    }
}
