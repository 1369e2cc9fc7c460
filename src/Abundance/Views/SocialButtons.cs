/*
 * Builds a horizontal row of link buttons for the social module. The row and each button take
 * their background from the module's color, and the button text takes its textColor. Each button's
 * click handler holds its own link.
 */
using System;
using Xamarin.Forms;
using Abundance.Models;

namespace Abundance.Views
{
    /// <summary>
    /// Menu footer: one button per non-empty "*_url" setting of the social module ("facebook_url"
    /// gives "Facebook"), opening that link.
    /// </summary>
    public class SocialButtons : ContentView
    {
        public SocialButtons(Module module)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(5)
            };
            BackgroundColor = Color.FromHex(module.color);

            foreach (var setting in module.settings)
            {
                // Settings whose key lacks the suffix, or whose value is empty, give no button.
                if (!setting.Key.EndsWith("_url") || string.IsNullOrEmpty(setting.Value))
                {
                    continue;
                }
                // Copied into a local so the click handler keeps this setting's link.
                string url = setting.Value;
                // Dropping the last four characters strips "_url": "linkedin_url" has 12
                // characters, so its first 8 are kept, giving "linkedin" before UcFirst.
                var button = new Button
                {
                    Text = Helpers.UcFirst(setting.Key.Substring(0, setting.Key.Length - 4)),
                    TextColor = Color.FromHex(module.textColor),
                    BackgroundColor = Color.FromHex(module.color)
                };
                button.Clicked += (s, e) =>
                {
                    Device.OpenUri(new Uri(url));
                };
                layout.Children.Add(button);
            }

            Content = layout;
        }
    }
}
