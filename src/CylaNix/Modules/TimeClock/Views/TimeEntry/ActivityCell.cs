/*
 * A list cell for one activity record. The cell shows a small header row reading "Created By
 * <name> on <date>" and the wrapped message text below it. All three values come from string-path
 * bindings to the bound item's created_by_name, created_at_text and data properties, so the cell
 * shows blanks for any of those properties the item lacks.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Views.TimeEntry
{
    public class ActivityCell : ViewCell
    {

        private Label CreatedBy;
        private Label Date;
        private Label Message;

        public ActivityCell()
        {

            CreatedBy = new Label { TextColor = Color.Black, FontSize = 10, HorizontalOptions = LayoutOptions.StartAndExpand };
            CreatedBy.SetBinding(Label.TextProperty, "created_by_name");

            Date = new Label { TextColor = Color.Black, FontSize = 10, HorizontalOptions = LayoutOptions.StartAndExpand };
            Date.SetBinding(Label.TextProperty, "created_at_text");

            // The secondary colour is read from settings once, when the cell is built, so a later
            // change to that setting does not recolour existing cells.
            Message = new Label { TextColor = Color.FromHex(CylaNix.App.Settings.SecondaryColor), FontSize = 12, LineBreakMode = LineBreakMode.WordWrap, HorizontalOptions = LayoutOptions.StartAndExpand };
            Message.SetBinding(Label.TextProperty, "data");

            StackLayout SLayout = new StackLayout
            {
                Padding = 5,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = {
                    new StackLayout
                    {
                        // The two fixed labels sit between the bound labels, so the header reads
                        // as a single sentence.
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Children =
                        {
                            new Label { TextColor = Color.Black, FontSize = 10, HorizontalOptions = LayoutOptions.StartAndExpand, Text="Created By" },
                            CreatedBy,
                          new Label { TextColor = Color.Black, FontSize = 10, HorizontalOptions = LayoutOptions.StartAndExpand, Text="on" },
                            Date
                        }
                    },
                    Message

                },

            };

            View = SLayout;

        }

    }
}
