/*
 * Shows an email and password form styled from the "users" module's settings and logs the user in
 * against the server. A tap on Login checks both fields, posts them with the install GUID on a
 * background thread, and treats any reply other than empty or "0" as a JSON object whose "uuid"
 * becomes AppConfig.UserToken. The current user is then refreshed and the notification token
 * registered, and only after that is UserLoggedIn raised; Cancel raises UserCancelled. The page
 * makes no navigation calls itself, so closing it is left to whoever handles these events.
 */
using System;
using System.Threading.Tasks;
using Abundance.Network;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Xamarin.Forms;
namespace Abundance.Pages
{
    public class Login : ContentPage
    {
        Entry emailAddress;
        Entry password;
        Button loginButton;
        Label resultLabel;
        public event EventHandler UserLoggedIn;
        public event EventHandler UserCancelled;

        public Login()
        {
            // First throws if no module has the slug "users", so this page needs that module in
            // AppConfig.Modules.
            Models.Module module = AppConfig.Modules.Where(x => x.Slug == "users").First();
            Title = "GALSAREN Register";
            BackgroundColor = Color.FromHex(module.settings["background_color"]);
            
            emailAddress = new Entry() { Placeholder="eMail Address", Keyboard=Keyboard.Email };
            emailAddress.BackgroundColor = Color.FromHex(module.settings["background_color"]);
            emailAddress.TextColor = Color.FromHex(module.settings["text_color"]);
            emailAddress.PlaceholderColor = Color.FromHex(module.settings["text_color"]);

            password = new Entry() { IsPassword = true};
            password.BackgroundColor = Color.FromHex(module.settings["background_color"]);
            password.TextColor = Color.FromHex(module.settings["text_color"]);

            loginButton = new Button()
            {
                Text = "Login",
                TextColor = Color.FromHex(module.settings["submit_button_text_color"])
            };
            loginButton.BackgroundColor = Color.FromHex(module.settings["submit_button_background_color"]);
            loginButton.Margin = new Xamarin.Forms.Thickness(10, 5);
            loginButton.Clicked += LoginButton_Clicked;

            Button cancelButton = new Button()
            {
                Text = "Cancel",
                TextColor = Color.FromHex(module.settings["cancel_button_text_color"])
            };
            cancelButton.BackgroundColor = Color.FromHex(module.settings["cancel_button_background_color"]);
            cancelButton.Margin = new Xamarin.Forms.Thickness(10, 5);
            cancelButton.Clicked += CancelButton_Clicked;

            resultLabel = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex(module.settings["text_color"])
            };

            StackLayout layout = new StackLayout()
            {
                Children =
                {
                    new Views.LogoHeader(),
                    new StackLayout()
                    {
                        Margin = new Xamarin.Forms.Thickness(10,5),
                        Children = {
                            new Label() { Text = "eMail Address", TextColor = Color.FromHex(module.settings["text_color"]) },
                            emailAddress,
                            new Label() { Text = "Password", TextColor = Color.FromHex(module.settings["text_color"]) },
                            password,
                            resultLabel,
                            loginButton,
                            cancelButton
                        }
                    }
                }
            };
            Content = layout;
        }

        private async void LoginButton_Clicked(object sender, EventArgs e)
        {
            // Either field null or empty stops here with a message and no request is sent.
            if (String.IsNullOrEmpty(emailAddress.Text) || String.IsNullOrEmpty(password.Text))
            {
                resultLabel.Text = "All fields are required.";
                return;
            }
            // The button stays disabled while the request and the follow-up calls run, so a second
            // tap cannot send another login; it is enabled again on both the success and failure
            // paths.
            loginButton.IsEnabled = false;
            // Values are URL encoded, so an "&" in the password stays in its field.
            string postArgs = "email=" + WebUtility.UrlEncode(emailAddress.Text);
            postArgs += "&password=" + WebUtility.UrlEncode(password.Text);
            // The install GUID is appended as it is, without URL encoding.
            postArgs += "&install-id=" + AppConfig.InstallGUID;
            string result = "";
            await Task.Run(() =>
            {
                using (PostRequest post = new PostRequest("/api/v2/mobile/abundance/user/login", postArgs))
                {
                    // Only a non-empty reply overwrites result, so if no data arrives result stays
                    // "" and the login counts as failed.
                    post.DataReceived += (object s, CylaNix.Network.WebRequestResponce ea) =>
                    {
                        if (!String.IsNullOrEmpty(ea.Data))
                        {
                            result = ea.Data;
                        }
                    };
                    post.SendRequest();
                }
            });

            // A reply of "0" means the login was refused; a reply such as {"uuid":"abc"} sets
            // UserToken to "abc".
            if (!String.IsNullOrEmpty(result) && !result.Equals("0"))
            {
                // The token is stored before Refresh and RegisterNotificationToken are awaited, so
                // both run with the new token already in AppConfig.
                AppConfig.UserToken = JObject.Parse(result)["uuid"].ToString();
                await AppConfig.CurrentUser.Refresh();
                resultLabel.Text = "Login Succesfull!";
                await AppConfig.RegisterNotificationToken();
                OnUserLoggedIn();
            }
            else
            {
                resultLabel.Text = "Unable to login user.";
            }
            loginButton.IsEnabled = true;
        }
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            // The event is raised only when a handler is subscribed.
            if (UserCancelled != null)
                UserCancelled(this, new EventArgs());
        }

        private void OnUserLoggedIn()
        {
            if (UserLoggedIn != null)
                UserLoggedIn(this, new EventArgs());
        }
    }
}
