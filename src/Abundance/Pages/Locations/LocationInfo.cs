/*
 * Builds a detail page for a single location, assembled entirely in the constructor into one
 * vertical stack. The stack holds an optional header picture, a directions button, call and email
 * buttons that appear only when the location has a phone number or email address, and a table of
 * opening hours. Button colours are hex strings read from the module's settings, and the table
 * colours come from the module's color and textColor values. The click handlers hand off to the
 * external maps plugin, the messaging plugin's phone dialer, or tel: and mailto: URIs opened
 * through Device.OpenUri.
 */
using System;
using System.Linq;
using Abundance.Cells;
using Abundance.Models;
using Plugin.ExternalMaps;
using Plugin.Messaging;
using Xamarin.Forms;

namespace Abundance.Pages.Locations
{
    public class LocationInfo : ContentPage
    {
        private CylaNix.Modules.Abundance.Models.Location Location;
        private Module Module;
        public LocationInfo(Module module, CylaNix.Modules.Abundance.Models.Location location)
        {
            Location = location;
            Module = module;
            Title = Location.name;
            BackgroundColor = Color.FromHex(Module.settings["location_background_color"]);

            var Layout = new StackLayout
            {
                Margin = 0,
                Padding = 0,
                Spacing = 0
            };

            // The picture is optional; when it is null no image row is added, so the directions
            // button becomes the first element of the stack.
            if(Location.picture != null){
                // The negative top margin pulls the image up 40 units. AspectFill crops the
                // picture to fill the full width at 200 units high.
                var Logo = new Image
                {
                    HeightRequest = 200,
                    Source = Location.picture.url,
                    Aspect = Aspect.AspectFill,
                    Margin = new Thickness(0, -40, 0, 0)
                };

                Layout.Children.Add(Logo);
            }

            var DirectionsButton = new Button
            {
                Text = "Get Directions!",
                TextColor = Color.FromHex(Module.settings["button_text_color"]),
                BackgroundColor = Color.FromHex(Module.settings["button_background_color"]),
                Margin = new Thickness(10, 5)
            };

            // Opens the device's maps app, navigating to the location's latitude and longitude
            // with the location's name as the label.
            DirectionsButton.Clicked += async (s, e) =>
            {
                await CrossExternalMaps.Current.NavigateTo(Location.name, location.latitude, location.longitude, Plugin.ExternalMaps.Abstractions.NavigationType.Default);
            };

            Layout.Children.Add(DirectionsButton);

            // The call button is added only for a non-null, non-empty phone string.
            if (!string.IsNullOrEmpty(Location.phone))
            {
                var PhoneButton = new Button
                {
                    Text = "Call Us!",
                    TextColor = Color.FromHex(Module.settings["button_text_color"]),
                    BackgroundColor = Color.FromHex(Module.settings["button_background_color"]),
                    Margin = new Thickness(10, 5)
                };

                PhoneButton.Clicked += (s, e) =>
                {
                    // Keeps only digit characters, so "(555) 123-4567" becomes "5551234567"; a
                    // leading "+" is dropped as well.
                    var PhoneStripped = new string(Location.phone.Where(char.IsDigit).ToArray());
                    // When the plugin reports that it can't place calls, a tel: URI is opened
                    // instead, leaving the handling to the platform.
                    if (CrossMessaging.Current.PhoneDialer.CanMakePhoneCall)
                    {
                        CrossMessaging.Current.PhoneDialer.MakePhoneCall(PhoneStripped);

                    }
                    else
                    {
                        Device.OpenUri(new Uri("tel:" + PhoneStripped));
                    }
                    
                };

                Layout.Children.Add(PhoneButton);
            }

            if (!string.IsNullOrEmpty(Location.email_address))
            {
                var EMailButton = new Button
                {
                    Text = "eMail Us!",
                    TextColor = Color.FromHex(Module.settings["button_text_color"]),
                    BackgroundColor = Color.FromHex(Module.settings["button_background_color"]),
                    Margin = new Thickness(10, 5)
                };

                EMailButton.Clicked += (s, e) =>
                {
                    // The address is appended to the mailto: scheme exactly as stored.
                    Device.OpenUri(new Uri("mailto:" + Location.email_address));
                };

                Layout.Children.Add(EMailButton);
            }

            // The hours table is built only when there is at least one entry.
            if (Location.hours.Count > 0)
            {
                var section = new TableSection();
                // Tracks the previous entry's day so that a day name is printed only once per run
                // of consecutive entries.
                var LastDay = "";

                foreach (var Hour in Location.hours)
                {
                    string Day = "";
                    // ToShortTimeString formats the times in the current culture, for example
                    // "9:00 AM - 5:00 PM" in en-US.
                    string Value = Hour.open.ToShortTimeString() + " - " + Hour.close.ToShortTimeString();
                    
                    // For entries Mon 9-12, Mon 13-17, Tue 9-17, the labels come out as "Mon", "",
                    // "Tue". A day that appears again later, not next to its earlier entries, gets
                    // its label repeated.
                    if (LastDay != Hour.day_name)
                    {
                        Day = Hour.day_name;
                        LastDay = Hour.day_name;
                    }

                    section.Add(new LocationHoursCell
                    {
                        BackgroundColor = Color.FromHex(Module.color),
                        TextColor = Color.FromHex(Module.textColor),
                        Label = Day,
                        Value = Value
                    });
                }

                // FillAndExpand lets the hours table take the vertical space left below the
                // buttons.
                var Tables = new TableView
                {
                    BackgroundColor = Color.FromHex(Module.color),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Intent = TableIntent.Menu,
                    Root = new TableRoot { section }
                };

                Layout.Children.Add(Tables);

            }

            this.Content = Layout;
        }
    }
}
