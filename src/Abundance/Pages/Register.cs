/*
 * Builds a registration form colored from the "users" module's settings and checks the input on
 * the device. It then posts the fields as a URL-encoded form to the register endpoint on a worker
 * thread. A non-empty reply counts as success: its uuid becomes the user token, the current user
 * is refreshed, the notification token is registered and UserRegistered is raised. The page never
 * navigates itself; whoever shows it must react to UserRegistered or UserCancelled.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using CylaNix.Network;
using Abundance.Models;
using Abundance.Views;
using Abundance.Network;
using System.Linq;
using System.Net;

namespace Abundance.Pages
{
    using PostRequest = Abundance.Network.PostRequest;
    public class Register : ContentPage
    {
        Entry firstName, lastName, emailAddress, password, passwordConfirm;
        Button registerButton;
        Label resultLabel;

        public event EventHandler UserRegistered;
        public event EventHandler UserCancelled;

        public Register()
        {
            // First throws InvalidOperationException if no module has the slug "users".
            Module Module = AppConfig.Modules.Where(x => x.Slug == "users").First();

            Title = "GALSAREN Register";

            BackgroundColor = Color.FromHex(Module.settings["background_color"]);

            firstName = new Entry
            {
                Placeholder = "First Name",
                BackgroundColor = Color.FromHex(Module.settings["background_color"]),
                TextColor = Color.FromHex(Module.settings["text_color"]),
                PlaceholderColor = Color.FromHex(Module.settings["text_color"]),
            };

            lastName = new Entry
            {
                Placeholder = "Last Name",
                BackgroundColor = Color.FromHex(Module.settings["background_color"]),
                TextColor = Color.FromHex(Module.settings["text_color"]),
                PlaceholderColor = Color.FromHex(Module.settings["text_color"]),
            };

            emailAddress = new Entry
            {
                Placeholder = "eMail Address",
                Keyboard = Keyboard.Email,
                BackgroundColor = Color.FromHex(Module.settings["background_color"]),
                TextColor = Color.FromHex(Module.settings["text_color"]),
                PlaceholderColor = Color.FromHex(Module.settings["text_color"]),
            };

            // This entry has no placeholder; the "Password" label above it names it.
            password = new Entry
            {
                IsPassword = true,
                BackgroundColor = Color.FromHex(Module.settings["background_color"]),
                TextColor = Color.FromHex(Module.settings["text_color"]),
            };

            passwordConfirm = new Entry
            {
                IsPassword = true,
                Placeholder = "Confirm",
                BackgroundColor = Color.FromHex(Module.settings["background_color"]),
                TextColor = Color.FromHex(Module.settings["text_color"]),
                PlaceholderColor = Color.FromHex(Module.settings["text_color"]),
            };

            registerButton = new Button
            {
                Text = "Register",
                BackgroundColor = Color.FromHex(Module.settings["submit_button_background_color"]),
                TextColor = Color.FromHex(Module.settings["submit_button_text_color"]),
                Margin = new Thickness(10, 5),
            };
            registerButton.Clicked += RegisterButton_Clicked;

            var cancelButton = new Button
            {
                Text = "Cancel",
                BackgroundColor = Color.FromHex(Module.settings["cancel_button_background_color"]),
                TextColor = Color.FromHex(Module.settings["cancel_button_text_color"]),
                Margin = new Thickness(10, 5),
            };
            cancelButton.Clicked += CancelButton_Clicked;

            resultLabel = new Label
            {
                TextColor = Color.FromHex(Module.settings["text_color"]),
                HorizontalTextAlignment = TextAlignment.Center,
            };

            Content = new StackLayout
            {
                Children = {
                    new LogoHeader(),
                    new StackLayout {
                        Margin = new Thickness(10, 5),
                        Children = {
                            new Label { TextColor = Color.FromHex(Module.settings["text_color"]), Text = "First Name" },
                            firstName,
                            new Label { TextColor = Color.FromHex(Module.settings["text_color"]), Text = "Last Name" },
                            lastName,
                            new Label { TextColor = Color.FromHex(Module.settings["text_color"]), Text = "eMail Address" },
                            emailAddress,
                            new Label { TextColor = Color.FromHex(Module.settings["text_color"]), Text = "Password" },
                            password,
                            passwordConfirm,
                            resultLabel,
                            registerButton,
                            cancelButton,
                        },
                    },
                },
            };
        }

        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Only raises the event; closing the page is up to the listener.
            UserCancelled?.Invoke(this, new EventArgs());
        }

        async void RegisterButton_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text counts as filled. The confirm field is left out here because
            // the equality check below catches it when empty.
            if (string.IsNullOrEmpty(firstName.Text) || string.IsNullOrEmpty(lastName.Text) || string.IsNullOrEmpty(emailAddress.Text) || string.IsNullOrEmpty(password.Text))
            {
                resultLabel.Text = "All fields are required.";
                return;
            }

            // string.Equals is ordinal and case-sensitive, so "Pass" and "pass" do not match.
            if (!string.Equals(passwordConfirm.Text, password.Text))
            {
                resultLabel.Text = "Passwords do not match.";
                return;
            }

            // Disabled for the whole round trip to block a second submit, and re-enabled after
            // either outcome.
            registerButton.IsEnabled = false;

            // Values are URL encoded, so an '&' or '=' in a name or password stays in its field.
            string post = $"first_name={WebUtility.UrlEncode(firstName.Text)}";
            post += $"&last_name={WebUtility.UrlEncode(lastName.Text)}";
            post += $"&email={WebUtility.UrlEncode(emailAddress.Text)}";
            post += $"&password={WebUtility.UrlEncode(password.Text)}";
            // The install id is appended without URL encoding.
            post += $"&install-id={AppConfig.InstallGUID}";

            // Written by the DataReceived closure; if data arrives more than once, the last
            // non-empty chunk wins.
            string result = "";
            // The request runs on a worker thread. After the await, execution resumes on the
            // captured UI context, so resultLabel can be set directly.
            await Task.Run(() =>
            {
                using (var PostRequest = new PostRequest("/api/v2/mobile/abundance/user/register", post, false))
                {
                    PostRequest.DataReceived += (s, ea) => {
                        if (!string.IsNullOrEmpty(ea.Data)) result = ea.Data;
                    };
                    PostRequest.SendRequest();
                }
            });

            if (!string.IsNullOrEmpty(result))
            {
                // The reply must be a JSON object with a "uuid" field. The token is stored before
                // the user refresh and notification registration that follow.
                AppConfig.UserToken = JObject.Parse(result)["uuid"].ToString();

                await AppConfig.CurrentUser.Refresh();

                resultLabel.Text = "Registration Succesfull!";

                //Update Notfication Token
                await AppConfig.RegisterNotificationToken();

                // Raised only after both awaits above have completed.
                OnUserRegistered();
            }
            else
            {
                // Reached whenever no non-empty data came back.
                resultLabel.Text = "Unable to register user.";
            }

            registerButton.IsEnabled = true;
        }

        void OnUserRegistered()
        {
            UserRegistered?.Invoke(this, new EventArgs());
        }
    }
}
