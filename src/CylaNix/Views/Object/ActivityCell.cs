/*
 * Builds a list cell for one activity entry. It shows a title, a "Created By … on …" line, an
 * "Assigned to …" line and a wrapping message. Each value label is bound by property name to the
 * cell's BindingContext.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Views.Object
{
    public class ActivityCell : ViewCell
    {
        Label Title;
        Label CreatedBy;
        Label AssignedTo;
        Label Date;
        Label Message;

        /// <summary>
        /// Colours are read from App.Settings when the cell is constructed, so a later change to
        /// those settings only affects cells created afterwards.
        /// </summary>
        public ActivityCell()
        {
            // The colour settings are hex strings converted with Color.FromHex, so they must be
            // valid hex colour text.
            Title = new Label
            {
                TextColor = Color.FromHex(App.Settings.PrimaryColor),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Bindings are by property name only. A BindingContext without "title" leaves the
            // label empty, because Xamarin.Forms does not throw on a missing binding path.
            Title.SetBinding(Label.TextProperty, "title");

            Date = new Label
            {
                TextColor = Color.Black,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Date.SetBinding(Label.TextProperty, "created_at_text");

            CreatedBy = new Label
            {
                TextColor = Color.Black,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            CreatedBy.SetBinding(Label.TextProperty, "created_by_name");

            AssignedTo = new Label
            {
                TextColor = Color.Black,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            AssignedTo.SetBinding(Label.TextProperty, "assigned_to_name");

            Message = new Label
            {
                TextColor = Color.FromHex(App.Settings.SecondaryColor),
                FontSize = 12,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // "data" holds the activity's message body. Word wrap lets long messages grow the row
            // instead of being cut off.
            Message.SetBinding(Label.TextProperty, "data");

            // Title first, then two horizontal rows that pair fixed captions with the bound
            // labels, then the message.
            View = new StackLayout()
            {
                Padding = 5,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = {
                        Title,
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = {
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontSize = 10,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Text = "Created By"
                                },
                                CreatedBy,
                                new Label
                                {
                                    TextColor = Color.Black,
                                    FontSize = 10,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    Text = "on"
                                },
                                Date
                            }
                        },
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = {
                                    new Label
                                    {
                                        TextColor = Color.Black,
                                        FontSize = 10,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Text = "Assigned to"
                                    },
                                    AssignedTo
                            }
                        },
                        Message

                }
            };
        }
    }
}
