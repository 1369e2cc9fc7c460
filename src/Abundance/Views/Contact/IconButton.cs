/*
 * Builds a tappable tile with a cached background image filling the whole tile and a
 * semi-transparent caption strip of icon and label text laid over it. The caption colours come
 * from the module's settings entries, and a tap anywhere on the layout is forwarded out through
 * the public Tapped event. All the layout is built once in the constructor, and nothing in it
 * changes afterwards.
 */
using System;
using Xamarin.Forms;
using CylaNix.Views;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FFImageLoading;
using Abundance.Models;

namespace Abundance.Views.Contact
{
    class IconButton : ContentView
    {
        public event EventHandler Tapped;

        public IconButton(string backgroundImage, string label, string icon, Module module)
        {
            var layout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White
            };

            // The recognizer sits on the outer layout, so taps on either the image or the caption
            // reach it.
            var tapped = new TapGestureRecognizer();
            tapped.Tapped += TapGesture_Tapped;
            layout.GestureRecognizers.Add(tapped);

            // Tablets get a 300-unit tile, and phones and every other idiom get 200.
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    HeightRequest = 200;
                    break;
                case TargetIdiom.Tablet:
                    HeightRequest = 300;
                    break;
                default:
                    HeightRequest = 200;
                    break;
            }

            // Keeps the image cached for 15 days and retries a failed load up to 3 times, 250 ms
            // apart.
            var picture = new CachedImage
            {
                Source = backgroundImage,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0, 0, 0, 0),
                CacheDuration = TimeSpan.FromDays(15),
                HorizontalOptions = LayoutOptions.Fill,
                RetryCount = 3,
                RetryDelay = 250,
                LoadingDelay = 0,
                LoadingPriority = LoadingPriority.Highest,
            };

            // With the All flag the rectangle is proportional, so a position of 0,0 and a size of
            // 1.0 by 1.0 cover the layout's full bounds.
            layout.Children.Add(picture, new Rectangle(0.0, 0.0, 1.0, 1.0), AbsoluteLayoutFlags.All);

            // Reads the "background_color" and "text_color" settings as hex strings through
            // Color.FromHex. The 0.8 opacity lets the image show through the caption.
            var caption = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex(module.settings["background_color"]),
                Opacity = 0.8,
                Padding = new Thickness(5.0)
            };

            caption.Children.Add(new FALabel
            {
                Text = icon,
                TextColor = Color.FromHex(module.settings["text_color"]),
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            });
            caption.Children.Add(new Label
            {
                Text = label,
                TextColor = Color.FromHex(module.settings["text_color"]),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            // Uses the same full-bounds rectangle as the picture, and because it is added second,
            // the caption is drawn on top of the image.
            layout.Children.Add(caption, new Rectangle(0.0, 0.0, 1.0, 1.0), AbsoluteLayoutFlags.All);

            Content = layout;
        }

        /// <summary>
        /// Passes the sender through unchanged, so subscribers receive whatever the gesture
        /// recognizer reported rather than this IconButton.
        /// </summary>
        void TapGesture_Tapped(object sender, EventArgs e)
        {
            Tapped?.Invoke(sender, e);
        }
    }
}
