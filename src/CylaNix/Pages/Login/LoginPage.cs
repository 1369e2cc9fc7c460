/*
 * Builds the login screen, takes a username and password, and hands them to the shared runtime
 * auth object, which reports back through three events. Its colours and logo come from bindings to
 * the shared branding object. Sign In checks that both fields are filled, swaps the button for a
 * spinner through setupUI(true), and queues doLogin on the main thread. The success, failure and
 * error handlers each restore the button through setupUI(false). Only success detaches the
 * handlers, clears the isLoginPageOpen flag that the constructor set, and pops the modal. If no
 * server URL is saved yet, the settings page opens over this one first.
 */
using System;
using FFImageLoading.Forms;
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Pages.Login
{
    public class LoginPage : ContentPage
    {
        /// <summary>
        /// The logo's first Source comes from the saved settings; the LogoURL binding set below
        /// then supplies the value from the branding object, and FFImageLoading keeps the
        /// downloaded image cached for 30 days.
        /// </summary>
        CachedImage CRMLogo;

        public LoginPage()
        {

            // Set on every construction; it is cleared only in Auth_LoginSuccessful, so a failed
            // or errored attempt leaves it true.
            CylaNix.App.Runtime.Auth.isLoginPageOpen = true;
            var Content = new StackLayout { Padding = 40 };
            // The page binds to the shared branding object, so its background follows that
            // object's BackgroundColor; the logo and buttons name the same object again as their
            // own BindingContext.
            BindingContext = CylaNix.App.Runtime.Branding;
            SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));
            var settingsButton = new FAButton
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Text = FontAwesome.Cog,
                FontSize = 24,
            };

            // Opens the server settings modally over the login page, so the user can change the
            // URL without leaving the login flow.
            settingsButton.Clicked += (sender, e) =>
            {
                Navigation.PushModalAsync(new LoginSettingsPage(), true);
            };
            Content.Children.Add(settingsButton);

            CRMLogo = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                Source = CylaNix.App.Settings.Logo,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BindingContext = CylaNix.App.Runtime.Branding,
                CacheDuration = TimeSpan.FromDays(30)
            };
            CRMLogo.SetBinding(CachedImage.SourceProperty, "LogoURL");
            Content.Children.Add(CRMLogo);

            var headerLabel = new Label
            {
                Text = "Please Login to Continue",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("#189DFF"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Content.Children.Add(headerLabel);

            var username = new Entry
            {
                Placeholder = "Username",
                Keyboard = Keyboard.Email,
                Text = CylaNix.App.Runtime.credentialsService.Username,
            };
            Content.Children.Add(username);

            var password = new Entry
            {
                Placeholder = "Password",
                IsPassword = true
            };
            Content.Children.Add(password);

            var rememberMeSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsToggled = CylaNix.App.Settings.RememberMe,
            };
            // Each toggle writes straight into the settings, so the choice is stored even if no
            // login follows.
            rememberMeSwitch.Toggled += (sender, e) => { CylaNix.App.Settings.RememberMe = e.Value; };
            var rememberMeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = "Remember Me",
                TextColor = Color.FromHex("#189DFF"),
            };
            Content.Children.Add(new StackLayout()
            {
                Padding = 20,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    rememberMeSwitch,
                    rememberMeLabel,
                }

            });

            signInButton = new Button
            {
                Text = "Sign In",
                TextColor = Color.White,
                BindingContext = CylaNix.App.Runtime.Branding
            };
            signInButton.SetBinding(BackgroundColorProperty, "PrimaryColor");
            signInButton.Clicked += async (sender, args) =>
            {
                // Both fields must be non-empty; otherwise only an alert is shown and the auth
                // object is never called.
                if (string.IsNullOrEmpty(username.Text) || string.IsNullOrEmpty(password.Text))
                {
                    await DisplayAlert("Oops!", "Please enter a username and password", "OK");
                }
                else
                {
                    // Hiding the button prevents a second submit until one of the three auth
                    // events calls setupUI(false).
                    setupUI(true);
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // doLogin returns nothing used here; its result arrives later through
                            // LoginSuccessful, LoginFailed or LoginError.
                            CylaNix.App.Runtime.Auth.doLogin(username.Text, password.Text);
                        });
                    }
                    catch (Exception)
                    {

                    }
                }
            };

            forgotPasswordButton = new Button
            {
                Text = "Forgot your password?",
                TextColor = Color.White,
                BindingContext = CylaNix.App.Runtime.Branding
            };
            forgotPasswordButton.SetBinding(BackgroundColorProperty, "SecondaryColor");
            forgotPasswordButton.Clicked += (sender, e) =>
            {
                // A bare host opens over plain http; a URL typed with its scheme opens as typed.
                string site = CylaNix.App.Settings.URL;
                if (Uri.TryCreate(site.Contains("://") ? site : "http://" + site + "/", UriKind.Absolute, out Uri uri))
                    Device.OpenUri(uri);
            };

            loadingIcon = new ActivityIndicator()
            {
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true,
                IsVisible = false
            };
            // Only iOS and Android get a fixed spinner height; other platforms keep the control's
            // default size.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    loadingIcon.HeightRequest = 44;
                    break;
                case Device.Android:
                    loadingIcon.HeightRequest = 48;
                    break;
            }
            Content.Children.Add(loadingIcon);

            Content.Children.Add(signInButton);
            Content.Children.Add(forgotPasswordButton);
            // The form is wrapped in a ScrollView so that every field can still be reached when it
            // is taller than the screen.
            this.Content = new ScrollView { Content = Content };

            // With no server URL saved, login cannot target anything, so the settings page is
            // opened at once.
            if (string.IsNullOrEmpty(CylaNix.App.Settings.URL))
            {
                Navigation.PushModalAsync(new LoginSettingsPage(), true);
            }

            // These handlers are added on every LoginPage instance and removed when a login
            // succeeds and the page closes, so only the open LoginPage is subscribed.
            CylaNix.App.Runtime.Auth.LoginSuccessful += Auth_LoginSuccessful;
            CylaNix.App.Runtime.Auth.LoginFailed += Auth_LoginFailed;
            CylaNix.App.Runtime.Auth.LoginError += Auth_LoginError;
        }

        /// <summary>
        /// Detaches all three handlers and clears the open flag before closing, so this page no
        /// longer reacts to later auth events; an ArgumentOutOfRangeException from PopModalAsync is
        /// swallowed.
        /// </summary>
        void Auth_LoginSuccessful(object s, EventArgs e)
        {
            CylaNix.App.Runtime.Auth.LoginSuccessful -= Auth_LoginSuccessful;
            CylaNix.App.Runtime.Auth.LoginFailed -= Auth_LoginFailed;
            CylaNix.App.Runtime.Auth.LoginError -= Auth_LoginError;
            CylaNix.App.Runtime.Auth.isLoginPageOpen = false;
            try
            {
                Navigation.PopModalAsync(true);
            }catch (ArgumentOutOfRangeException)
            {

            }
            setupUI(false);
        }

        /// <summary>
        /// The handlers stay attached here, so the user can correct the fields and sign in again on
        /// the same page.
        /// </summary>
        void Auth_LoginFailed(object s, EventArgs e)
        {
            setupUI(false);
            DisplayAlert("Oops!", "Username or password incorrect", "OK");
        }

        void Auth_LoginError(object s, EventArgs e)
        {
            setupUI(false);
            // The cast requires LoginError to be raised with Network.HTTPErrorEventArgs; its
            // Message is shown on a new line under the alert text.
            Network.HTTPErrorEventArgs args = (Network.HTTPErrorEventArgs)e;
            DisplayAlert("Oops!", "There was an error logging in: \n" + args.Message, "OK");
        }

        Button signInButton;
        Button forgotPasswordButton;

        ActivityIndicator loadingIcon;

        /// <summary>
        /// The sign-in button and the spinner are always shown in opposite states: true shows the
        /// spinner, false shows the button.
        /// </summary>
        void setupUI(bool doingLogin)
        {
            if (doingLogin)
            {
                signInButton.IsVisible = false;
                loadingIcon.IsVisible = true;
            }
            else
            {
                signInButton.IsVisible = true;
                loadingIcon.IsVisible = false;
            }
        }
    }
}
