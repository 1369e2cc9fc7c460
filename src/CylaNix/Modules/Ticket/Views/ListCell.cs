/*
 * Draws one row of the ticket list: a small status line aligned right, the ticket title, and an
 * "Updated:" line, with a ">" marker at the right edge. The labels bind by name to the title,
 * status_name and updated_at_text properties, so they resolve against whatever BindingContext the
 * list gives the cell. Colors and sizes come from App.Runtime.Branding and named font sizes at the
 * moment the cell is built.
 */
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

using CylaNix.Modules.Ticket.ViewModels;

namespace CylaNix.Modules.Ticket.Views
{
    public class ListCell : ViewCell
    {
        public ListCell()
        {
            
            Label subject = new Label
            {
                TextColor = App.Runtime.Branding.PrimaryColor
            };
            subject.SetBinding(Label.TextProperty, "title");

            Label status = new Label
            {
                TextColor = App.Runtime.Branding.SecondaryColor,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            status.SetBinding(Label.TextProperty, "status_name");
            Label updated = new Label
            {
                TextColor = Color.Black,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            updated.SetBinding(Label.TextProperty, "updated_at_text");

            Label Arrow = new Label
            {
                Text = ">",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor=App.Runtime.Branding.SecondaryColor,
                FontSize=Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };

            // The text column fills and expands into the remaining width, which pushes the arrow
            // to the right edge; the 5-unit left padding only insets the text.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation=StackOrientation.Horizontal,
                Children = {
                    new StackLayout
                    {
                        // Status sits above the title, and the date line comes last with its own
                        // fixed "Updated:" caption at the same size 10.
                        Children = {
                            status,
                            new StackLayout
                            {
                                Orientation=StackOrientation.Horizontal,
                                Children = {subject}},
                            new StackLayout
                            {
                                Orientation=StackOrientation.Horizontal,
                                Children = { new Label { Text = "Updated:", TextColor = Color.Black, FontSize = 10 }, updated }
                            }
                        },
                        Padding = new Thickness(5, 0, 0, 0),
                        HorizontalOptions=LayoutOptions.FillAndExpand
                    },
                    Arrow
                }
            };

            View = cellWrapper;

        }
    }
}
