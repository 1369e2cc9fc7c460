/*
 * Builds a modal settings page colored from the "core" module. For a registered user, it adds one
 * switch per listed notification type that has a module present. Each toggle is posted to the
 * notification-settings endpoint and then triggers a refresh of the current user. A logout row is
 * added as well. Close and Logout both pop the modal; an unregistered user sees empty sections and
 * the Close button.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Abundance.Network;
using Abundance.Models;
using CylaNix.Network;

namespace Abundance.Pages
{
    using PostRequest = Abundance.Network.PostRequest;
    public class Settings : ContentPage
    {
        Module Module;
        /// <summary>
        /// Both sections start empty and are filled only for a registered user.
        /// </summary>
        TableSection options = new TableSection("Notifications"),
        more = new TableSection("More");
        TextCell logout = new TextCell
        {
            Text = "Logout",
        };

        Button close = new Button
        {
            Text = "Close",
        };

        public Settings()
        {
            Module = AppConfig.Modules.Where(x => x.Slug == "core").First();

            BackgroundColor = Color.FromHex(Module.settings["settings_background_color"]);
            close.BackgroundColor = Color.FromHex(Module.settings["settings_background_color"]);
            close.TextColor = Color.FromHex(Module.settings["settings_text_color"]);

            if (AppConfig.IsUserRegistered())
            {
                //User's notifications
                foreach (string notification in new string[] {
                    "messages",
                    "deals",
                    "referrals",
                    "appointments",
                    "events",
                    "invoice" })
                {
                    // Any count above zero adds exactly one switch for that type; for example, no
                    // "invoice" module means no Invoice switch.
                    int ModulesCount = AppConfig.Modules.Where(x => x.Slug == notification).Count();
                    if (ModulesCount > 0)
                    {
                        var notificationSwitch = new SwitchCell
                        {
                            Text = Helpers.UcFirst(notification),
                            On = AppConfig.CurrentUser.ReceivesNotificationFor(notification),
                        };
                        // On is set in the initializer before this handler is attached, so the
                        // initial state does not trigger a save.
                        notificationSwitch.OnChanged += async (s, e) =>
                        {
                            await Task.Run(() =>
                            {
                                var save = 0;
                                if (e.Value) save = 1;

                                string post = $"user-token={AppConfig.UserToken}";
                                // Turning on the "deals" switch, for example, posts
                                // "user-token=<token>&notify_deals=1".
                                post += $"&notify_{notification}={save}";

                                using (var PostRequest = new PostRequest("/api/v2/mobile/abundance/user/notification-settings", post, false))
                                {
                                    PostRequest.HTTPError += (se, eg) =>
                                    {
                                        // This handler runs inside Task.Run, so the alert is
                                        // marshaled to the UI thread.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            DisplayAlert("Saving Failed", "Unable to save notification settings.", "Ok");
                                            return;
                                        });
                                    };
                                    // Refreshing keeps ReceivesNotificationFor in step with the
                                    // saved choice the next time this page is built.
                                    PostRequest.DataReceived += async (se, eg) =>
                                    {
                                        //Reload current user data
                                        await AppConfig.CurrentUser.Refresh();
                                    };
                                    PostRequest.SendRequest();
                                }
                            });
                        };
                        options.Add(notificationSwitch);
                    }
                }

                logout.Tapped += Logout_Tapped;
                more.Add(logout);
            }

            close.Clicked += Close_Clicked;

            Content = new StackLayout
            {
                Children = {
                    new TableView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Root = new TableRoot
                        {
                            options,
                            more,
                        },
                        Intent = TableIntent.Settings,
                    },
                    close
                }
            };
        }

        async void Close_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void Logout_Tapped(object sender, EventArgs e)
        {
            // Logout clears only local state (token and user) and sends no request.
            AppConfig.UserToken = "";
            AppConfig.CurrentUser.Reset();
            await Navigation.PopModalAsync();
        }
    }
}
