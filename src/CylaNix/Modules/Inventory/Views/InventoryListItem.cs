/*
 * Shows one inventory record as a list row. Four labels are bound by path to the row's binding
 * context and laid out as a Location row, a Lot row and a combined Qty/Available row inside a
 * bordered frame, with the inherited arrow on the right. The bindings are set once in the
 * constructor and re-evaluate whenever BindingContext changes, so no override is needed here.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Views
{
    /// <summary>
    /// arrow comes from the base ListItem; assigning Content at the end of the constructor sets the
    /// row's whole visual tree.
    /// </summary>
    internal class InventoryListItem : CylaNix.Views.Object.ListItem
    {
        /// <summary>
        /// Protected so subclasses can restyle or rebind these value labels.
        /// </summary>
        protected Label quantity;
        protected Label available;
        protected Label lot;
        protected Label bin;

        public InventoryListItem()
        {
            quantity = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            available = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            lot = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // Unlike the other three value labels, bin uses the small font and StartAndExpand, so
            // it takes the leftover width of the Location row and matches its small caption.
            bin = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };



            // Dotted paths read the title and name of the bound object's bin and lot, and the
            // label shows nothing when bin or lot is null. The top-level names match the Inventory
            // model, whose setters raise OnPropertyChanged with these names so the labels refresh.
            bin.SetBinding(Label.TextProperty, "bin.title");
            lot.SetBinding(Label.TextProperty, "lot.name");
            // available and quantity are ints, and the binding turns them into text for the string
            // Text property.
            available.SetBinding(Label.TextProperty, "available");
            quantity.SetBinding(Label.TextProperty, "quantity");

            // A vertical column of three rows; FillAndExpand lets it take the width left beside
            // the arrow.
            StackLayout stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {

                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label {
                                Text = "Location:",
                                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalOptions = LayoutOptions.Start,
                                TextColor = App.Runtime.Branding.PrimaryColor
                            },
                            bin
                        }
                    },

                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label {
                                Text = "Lot:",
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                HorizontalOptions = LayoutOptions.Start,
                                TextColor = App.Runtime.Branding.PrimaryColor
                            },
                            lot
                        }
                    },

                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label {
                                // Quantity and available share one horizontal row, so long values
                                // are cut short by tail truncation rather than wrapped.
                                Text = "Qty:",
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                HorizontalOptions = LayoutOptions.Start,
                                TextColor = App.Runtime.Branding.PrimaryColor
                            },
                            quantity,
                            new Label {
                                Text = "Available:",
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                HorizontalOptions = LayoutOptions.Start,
                                TextColor = App.Runtime.Branding.PrimaryColor
                            },
                            available
                        }
                    }
                }
            };

            // Light gray border with a margin of 2.5 and padding of 5 on every side; the inner
            // horizontal stack puts the text column first and the inherited arrow after it on a
            // white background.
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
    }
}
