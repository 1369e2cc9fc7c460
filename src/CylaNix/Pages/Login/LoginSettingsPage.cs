/*
 * Modal page for editing the CRM server URL, bound to the shared branding object for its colours.
 * Save stores the typed URL, or a fixed default host when the field is empty. It then refreshes
 * the branding on a background task and closes the page. Cancel closes without changing anything.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Pages.Login
{
    public class LoginSettingsPage : ContentPage
    {
        /// <summary>
        /// Read by the save handler; the handler is attached before this field is assigned, but it
        /// runs only on a click, after the constructor has set the field.
        /// </summary>
        Entry crmURL;
        public LoginSettingsPage()
        {
            // The background colour follows the branding object, as on the login page.
            BindingContext = CylaNix.App.Runtime.Branding;
            SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));

            Button cancelButton = new Button
            {
                Text = "Cancel",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BindingContext = CylaNix.App.Runtime.Branding
            };
            cancelButton.SetBinding(BackgroundColorProperty, "SecondaryColor");
            cancelButton.Clicked += (sender, e) =>
            {
                // Closes without touching Settings.URL, so the previously saved value stays.
                Navigation.PopModalAsync(true);
            };
            Button saveButton = new Button
            {
                Text = "Save",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BindingContext = CylaNix.App.Runtime.Branding
            };
            saveButton.SetBinding(BackgroundColorProperty, "PrimaryColor");
            saveButton.Clicked += async (sender, e) =>
            {
                // An empty entry falls back to the same default host shown as the placeholder, so
                // a URL is always stored.
                if (!string.IsNullOrEmpty(crmURL.Text))
                {
                    CylaNix.App.Settings.URL = crmURL.Text;
                }
                else
                {
                    CylaNix.App.Settings.URL = "demo.sample-server.example";
                }

                // Branding.Update runs off the UI thread, and the page closes only after it has
                // finished, so the login page it returns to sees the branding for the newly saved
                // URL.
                await Task.Run(() => CylaNix.App.Runtime.Branding.Update());
                await Navigation.PopModalAsync(true);
            };

            crmURL = new Entry
            {
                Text = CylaNix.App.Settings.URL,
                Keyboard = Keyboard.Url,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Placeholder = "demo.sample-server.example",
            };

            StackLayout Content = new StackLayout
            {
                Padding = 40,
                Children =
                {
                    new Label
                    {
                        Text = "Login Settings",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        TextColor = Color.FromHex("#000000"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new Label
                    {
                        Text = "Enter your CRM URL:",
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        TextColor = Color.FromHex("#189DFF"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    crmURL,
                    new StackLayout
                    {
                        Padding = 20,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            cancelButton,
                            saveButton,
                        }
                    }
                }
            };

            this.Content = Content;
        }
    }
}
