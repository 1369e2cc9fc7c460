/*
 * Lists one UPC entry. The inherited Title label shows the upc and a second label shows the
 * packaging, and the title turns bold when the bound ItemUPC is marked default.
 */
using System;
using Xamarin.Forms;
using CylaNix.Modules.Inventory.Models;

namespace CylaNix.Modules.Inventory.Views
{
    internal class UPCListItem : CylaNix.Views.Object.ListItem
    {
        protected Label packaging;

        public UPCListItem()
        {
            packaging = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            Title.SetBinding(Label.TextProperty, "upc");
            packaging.SetBinding(Label.TextProperty, "packaging");

            StackLayout stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    Title,
                    packaging
                }
            };

            Content = new Frame
            {
                BorderColor = Color.LightGray,
                Margin = new Thickness(2.5),
                Padding = new Thickness(5),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.White,
                    Children = {
                        stacklayout,
                        arrow
                    }
                }
            };
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-null context that is not an ItemUPC,
        /// while a null context gives null and a plain title. Model is read before dispatching, and
        /// the font change runs on the main thread because it touches a view.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            ItemUPC Model = (ItemUPC) BindingContext;

            Device.BeginInvokeOnMainThread( ( ) => {

                if (Model != null && Model.@default)
                {
                    Title.FontAttributes = FontAttributes.Bold;
                }
                else
                {
                    // Reset explicitly so a row that showed a default UPC does not stay bold after
                    // it is rebound to a non-default or null context.
                    Title.FontAttributes = FontAttributes.None;
                }

            });

        }
    }
}
