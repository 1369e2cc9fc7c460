/*
 * Builds a sign-in prompt in the colours of the "users" module and hands the actual work to the
 * Login and Register pages. Each button click makes a new page, wires its cancel and success
 * events, and pushes it modally. Success pops the modal and raises this view's UserLoggedIn, so
 * callers hear one event whichever path the user took.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Abundance.Models;

namespace Abundance.Views
{
    /// <summary>
    /// Sign-in prompt: the message, then Login and Register, which open those pages modally.
    /// UserLoggedIn is raised once either succeeds; UserCancelled only comes from the optional
    /// cancel button.
    /// </summary>
    public class LoginOrRegister : ContentView
    {
        public event EventHandler UserLoggedIn;
        public event EventHandler UserCancelled;

        public LoginOrRegister(bool showLogo, bool showCancel, string message)
        {
            // First throws if the config has no "users" module, so this view needs the config
            // loaded.
            Module module = AppConfig.Modules.Where(x => x.Slug == "users").First();
            BackgroundColor = Color.FromHex(module.settings["background_color"]);

            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 5)
            };
            if (showLogo)
            {
                layout.Children.Add(new LogoHeader());
            }
            layout.Children.Add(new Label
            {
                Text = message,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex(module.settings["text_color"])
            });

            // Login and Register share the submit button colours.
            var loginButton = new Button
            {
                Text = "Login",
                BackgroundColor = Color.FromHex(module.settings["submit_button_background_color"]),
                TextColor = Color.FromHex(module.settings["submit_button_text_color"]),
                Margin = new Thickness(10, 5)
            };
            loginButton.Clicked += LoginButton_Clicked;
            layout.Children.Add(loginButton);

            var registerButton = new Button
            {
                Text = "Register",
                BackgroundColor = Color.FromHex(module.settings["submit_button_background_color"]),
                TextColor = Color.FromHex(module.settings["submit_button_text_color"]),
                Margin = new Thickness(10, 5)
            };
            registerButton.Clicked += RegisterButton_Clicked;
            layout.Children.Add(registerButton);

            // Without showCancel there is no cancel button, and UserCancelled is never raised.
            if (showCancel)
            {
                var cancelButton = new Button
                {
                    Text = "Cancel",
                    BackgroundColor = Color.FromHex(module.settings["cancel_button_background_color"]),
                    TextColor = Color.FromHex(module.settings["cancel_button_text_color"]),
                    Margin = new Thickness(10, 5)
                };
                cancelButton.Clicked += (s, e) => UserCancelled?.Invoke(this, new EventArgs());
                layout.Children.Add(cancelButton);
            }

            Content = layout;
        }

        async void LoginButton_Clicked(object sender, EventArgs e)
        {
            var login = new Pages.Login();
            // Cancelling only closes the modal; this view's UserCancelled is not raised.
            login.UserCancelled += async (s, ea) => await Navigation.PopModalAsync();
            login.UserLoggedIn += async (s, ea) =>
            {
                // The modal is popped before UserLoggedIn fires, so listeners act on the page
                // beneath it.
                await Navigation.PopModalAsync();
                UserLoggedIn?.Invoke(this, new EventArgs());
            };
            await Navigation.PushModalAsync(login);
        }

        async void RegisterButton_Clicked(object sender, EventArgs e)
        {
            // Handlers are attached to a fresh page on each click, so repeated clicks never stack
            // handlers on one page.
            var register = new Pages.Register();
            register.UserCancelled += async (s, ea) => await Navigation.PopModalAsync();
            register.UserRegistered += async (s, ea) =>
            {
                await Navigation.PopModalAsync();
                UserLoggedIn?.Invoke(this, new EventArgs());
            };
            await Navigation.PushModalAsync(register);
        }
    }
}
