/*
 * Asks how the user's experience went, showing a large happy button and a large sad button, each
 * taking half the space below a prompt. The navigation bar is coloured from the module. The sad
 * button pushes a NewReview page for the same module. The happy button replaces the page content
 * with a thank-you label and a table of links to the review sites whose URLs are set in the module
 * settings. Tapping a row hands that URL to the device to open.
 */
using System;
using Xamarin.Forms;

namespace Abundance.Pages.Reviews
{
    public class Reviews : ContentPage
    {

        /// <summary>
        /// Kept so the click handlers can read the module's settings and pass it on to NewReview.
        /// </summary>
        Models.Module Module;
        public Reviews(Models.Module module)
        {
            Module = module;
            Title = "Reviews";
            // The page itself stays white while the shared navigation bar takes the module
            // colours. The casts below require the app's main page to be a NavigationPage.
            BackgroundColor = Color.White;
            ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
            ((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);
            // Two star rows of weight 1 split the grid height evenly: in a 600-unit tall grid,
            // each button row gets 300.
            Grid happySadGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1,  GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1,  GridUnitType.Star) }
                }
            };

            // FAButton shows its Text as an icon glyph at this size. Each button is placed in its
            // own grid row before it is added to the grid.
            var happyButton = new CylaNix.Views.FAButton
            {
                FontSize = 120,
                Text = "\uF164",
                TextColor = Color.ForestGreen
            };
            happyButton.Clicked += HappyButton_Clicked;
            Grid.SetRow(happyButton, 0);
            happySadGrid.Children.Add(happyButton);

            var sadButton = new CylaNix.Views.FAButton
            {
                FontSize = 120,
                Text = "\uF165",
                TextColor = Color.DarkRed
            };
            sadButton.Clicked += SadButton_Clicked;
            Grid.SetRow(sadButton, 1);
            happySadGrid.Children.Add(sadButton);
            // The prompt sits 20 units below the top, and the grid fills the rest of the stack.
            Content = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = "How was your experience?",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Margin = new Thickness(0, 20, 0, 0),
                        TextColor = Color.Black
                    },
                    happySadGrid
                }
            };
        }

        /// <summary>
        /// Each tap builds a fresh NewReview, which starts its own load in its constructor.
        /// </summary>
        private async void SadButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NewReview(Module));
        }

        /// <summary>
        /// Each tap builds a new section from scratch and swaps out the page content, so the happy
        /// and sad buttons are no longer shown on this page.
        /// </summary>
        private void HappyButton_Clicked(object sender, EventArgs e)
        {
            TableSection section = new TableSection("Reviews");
            // A site gets a row only when its setting is non-empty; with none set, the table shows
            // an empty Reviews section. Each row is a horizontal stack with the site name at the
            // left and a ">" marker at the right.
            if (!string.IsNullOrEmpty(Module.settings["yelp_url"]))
            {
                var yelp_cell = new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(15, 10),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            new Label
                            {
                                // StartAndExpand and EndAndExpand share the spare width, keeping
                                // the name at the left edge and the marker at the right.
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = "Yelp",
                                TextColor = Color.Black
                            },
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ">",
                                TextColor = Color.Black
                            }
                        }
                    }
                };
                yelp_cell.Tapped += (s, ex) =>
                {
                    // The URL is read again when the row is tapped. new Uri throws a
                    // UriFormatException if the stored value is not an absolute URI.
                    Device.OpenUri(new Uri(Module.settings["yelp_url"]));
                };
                section.Add(yelp_cell);
            }
            // Same row layout as the Yelp row, opening the facebook_url setting.
            if(!string.IsNullOrEmpty(Module.settings["facebook_url"]))
            {
                var facebook_cell = new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = new Thickness(15, 10),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = "Facebook",
                                TextColor = Color.Black
                            },
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ">",
                                TextColor = Color.Black
                            }
                        }
                    }
                };
                facebook_cell.Tapped += (s, ex) =>
                {
                    Device.OpenUri(new Uri(Module.settings["facebook_url"]));
                };
                section.Add(facebook_cell);
            }
            // Same row layout again, for the google_url setting.
            if (!string.IsNullOrEmpty(Module.settings["google_url"]))
            {
                var google_cell = new ViewCell
                { 
                    View = new StackLayout
                    {   
                        Padding = new Thickness(15, 10),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = "Gooogle",
                                TextColor = Color.Black
                            },
                            new Label
                            {
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = ">",
                                TextColor = Color.Black
                            }
                        }
                    }
                };
                google_cell.Tapped += (s, ex) =>
                {
                    Device.OpenUri(new Uri(Module.settings["google_url"]));
                };
                section.Add(google_cell);
            }

            // The content is replaced rather than added to: the label takes its natural height and
            // the TableView expands into the remaining space.
            Content = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = "Thats great! Please share your review!",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Margin = new Thickness(0, 20, 0, 0),
                        TextColor = Color.Black
                    },
                    new TableView
                    {
                        Intent = TableIntent.Form,
                        Root = new TableRoot { section },
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                }
            };
        }
    }
}
