/*
 * Reusable controls. The Button and Label subclasses pick a Font Awesome font for the running
 * platform at construction, so their Text is drawn as icon glyphs. MasterPageItem is a list cell
 * made of an icon label and a text label that also carries the page it stands for. TitleView is a
 * padded header label.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Views
{
    /// <summary>
    /// Uses the brand font set; on Android and UWP the value names the font file and, after '#',
    /// the family inside it; platforms other than iOS, Android and UWP keep the default font.
    /// </summary>
    class FABrandButton : Button
    {
        public FABrandButton()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    FontFamily = "Font Awesome 5 Brands";
                    break;
                case Device.Android:
                    FontFamily = "fa-brands-400.ttf#Font Awesome 5 Brands";
                    break;
                case Device.UWP:
                    FontFamily = "Assets/fa-brands-400.ttf#Font Awesome 5 Brands";
                    break;
            }
        }
    }
    /// <summary>
    /// Same per-platform scheme as FABrandButton, but with the regular Pro font set; on unlisted
    /// platforms the text is not drawn as icons.
    /// </summary>
    public class FAButton : Button
    {
        public FAButton()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    FontFamily = "Font Awesome 5 Pro";
                    break;
                case Device.Android:
                    FontFamily = "fa-regular-400.ttf#Font Awesome 5 Pro Regular";
                    break;
                case Device.UWP:
                    FontFamily = "Assets/fa-regular-400.ttf#Font Awesome 5 Pro";
                    break;
            }
        }
    }

    /// <summary>
    /// Label counterpart of FAButton with identical font choices, used where an icon needs no click
    /// behaviour.
    /// </summary>
    public class FALabel : Label
    {
        public FALabel()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    FontFamily = "Font Awesome 5 Pro";
                    break;
                case Device.Android:
                    FontFamily = "fa-regular-400.ttf#Font Awesome 5 Pro Regular";
                    break;
                case Device.UWP:
                    FontFamily = "Assets/fa-regular-400.ttf#Font Awesome 5 Pro";
                    break;
            }
        }
    }


    // MasterPage item
    public class MasterPageItem : ViewCell
    {
        public Page Target { get; set; }

        public string Icon
        {
            get
            {
                return Image.Text;
            }
            set
            {
                Image.Text = value;
            }
        }

        public string Text
        {
            get
            {
                return Label.Text;
            }
            set
            {
                Label.Text = value;
            }
        }

        /// <summary>
        /// An FALabel, so a glyph string assigned to Icon is drawn in Font Awesome.
        /// </summary>
        FALabel Image = new FALabel();

        Label Label = new Label();

        public MasterPageItem()
        {

            Image.FontSize = 22;
            Image.HorizontalOptions = LayoutOptions.Start;
            Image.VerticalOptions = LayoutOptions.Center;
            Label.HorizontalOptions = LayoutOptions.StartAndExpand;
            Label.VerticalOptions = LayoutOptions.Center;

            // Icon first, then the text, in one row indented 10 units from the left.
            StackLayout Content = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = {
                    Image,
                    Label,
                }
            };

            View = Content;
        }

    }

    public class TitleView : ContentView
    {
        public TitleView(String title)
        {
            var titleView = new Label { Text = title };
            var stack = new StackLayout { Padding = new Thickness(30, 10, 0, 10) };
            stack.Children.Add(titleView);
            Content = stack;
            // Only iOS and Android set the grey background, both to the same colour; other
            // platforms keep the default.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    Content.BackgroundColor = Xamarin.Forms.Color.FromHex("#f4f3f4");
                    break;
                case Device.Android:
                    Content.BackgroundColor = Xamarin.Forms.Color.FromHex("#f4f3f4");
                    break;
            }
        }
    }
}
