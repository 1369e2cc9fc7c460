/*
 * Displays one ticket activity entry: a header with the author's name, email and creation time,
 * and below it a WebView that renders the note as HTML. The four text values are bindable
 * properties, and the labels and the HTML source bind to the cell itself, so setting a property
 * updates the view directly. The header gets a fixed background color for internal notes, and the
 * WebView grows taller when the note holds more than five line-break tags.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Ticket.Views
{
    public class TicketActivityCell : ContentView
    {
        string activityType;
        StackLayout createdBySection;

        /// <summary>
        /// Each of the four properties defaults to an empty string and binds two-way by default.
        /// </summary>
        public static BindableProperty CreatedByProperty =
            BindableProperty.Create(nameof(CreatedBy), typeof(string), typeof(TicketActivityCell), string.Empty, BindingMode.TwoWay);

        public static BindableProperty CreatedByEmailProperty =
            BindableProperty.Create(nameof(CreatedByEmail), typeof(string), typeof(TicketActivityCell), string.Empty, BindingMode.TwoWay);

        public static BindableProperty CreatedAtProperty =
            BindableProperty.Create(nameof(CreatedAt), typeof(string), typeof(TicketActivityCell), string.Empty, BindingMode.TwoWay);

        public static BindableProperty NoteProperty =
            BindableProperty.Create(nameof(Note), typeof(string), typeof(TicketActivityCell), string.Empty, BindingMode.TwoWay);

        public string CreatedBy
        {
            get => (string)GetValue(CreatedByProperty);
            set { SetValue(CreatedByProperty, value); OnPropertyChanged(nameof(CreatedBy)); }
        }

        public string CreatedByEmail
        {
            get => (string)GetValue(CreatedByEmailProperty);
            set { SetValue(CreatedByEmailProperty, value); OnPropertyChanged(nameof(CreatedByEmail)); }
        }

        public string CreatedAt
        {
            get => (string)GetValue(CreatedAtProperty);
            set { SetValue(CreatedAtProperty, value); OnPropertyChanged(nameof(CreatedAt)); }
        }

        public string Note
        {
            get => (string)GetValue(NoteProperty);
            set { SetValue(NoteProperty, value); OnPropertyChanged(nameof(Note)); }
        }

        /// <summary>
        /// A plain field rather than a bindable property. Only "ticket_internal_note" changes the
        /// header; any other value leaves its background as it is.
        /// </summary>
        public string ActivityType
        {
            get => activityType;
            set
            {
                activityType = value;
                if (this.createdBySection != null)
                {
                    if (value == "ticket_internal_note")
                    {
                        this.createdBySection.BackgroundColor = Color.FromHex("#fcf8e3");
                    }
                }
            }
        }

        public TicketActivityCell()
        {
            // Each label sets its BindingContext to this cell, so its binding reads the cell's own
            // properties rather than the context a parent supplies.
            Label createdBy = new Label
            {
                BindingContext = this,
                TextColor = App.Runtime.Branding.PrimaryColor
            };
            createdBy.SetBinding(Label.TextProperty, new Binding("CreatedBy"));

            Label createdByEmail = new Label
            {
                BindingContext = this,
                TextColor = App.Runtime.Branding.SecondaryColor,
                FontSize = 12
            };
            createdByEmail.SetBinding(Label.TextProperty, new Binding("CreatedByEmail"));

            Label createdAt = new Label
            {
                BindingContext = this,
                TextColor = App.Runtime.Branding.SecondaryColor,

            };
            createdAt.SetBinding(Label.TextProperty, new Binding("CreatedAt"));

            this.createdBySection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 10),
                Children =
                {
                    new StackLayout{Orientation=StackOrientation.Vertical,VerticalOptions=LayoutOptions.StartAndExpand,Children={createdBy,createdByEmail}},createdAt
                },
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var browser = new WebView
            {
                HeightRequest = 150
            };

            // The HTML source binds to Note in the same way, so assigning Note replaces the
            // rendered page and raises the PropertyChanged handler below.
            var html = new HtmlWebViewSource();
            html.BindingContext = this;
            html.SetBinding(HtmlWebViewSource.HtmlProperty, new Binding("Note"));

            browser.Source = html;

            html.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Html")
                {
                    // Counts case-sensitive occurrences of "<br", which matches <br>, <br/> and
                    // <br />, and stops at 35 since only the threshold of 5 matters. Six breaks
                    // give a height of 350; five or fewer, or a null Html, give 150. A note saved
                    // through CreateActivity has each newline turned into <br>, so a seven-line
                    // message has six breaks and gets the taller view.
                    int lineBreaks = 0;
                    int index = 0;
                    string lineBreak = "<br";
                    if (lineBreak != "" && html.Html != null)
                    {
                        while ((index = html.Html.IndexOf(lineBreak, index, StringComparison.InvariantCulture)) != -1)
                        {
                            index += lineBreak.Length;
                            lineBreaks++;

                            if (lineBreaks >= 35)
                                break;
                        }
                    }

                    if (lineBreaks > 5)
                    {
                        browser.HeightRequest = 350;
                    } else
                    {
                        browser.HeightRequest = 150;
                    }
                }
            };
            
            // The header sits above the WebView, whose height is set only through the
            // HeightRequest values chosen above.
            Content = new StackLayout {Orientation=StackOrientation.Vertical,VerticalOptions=LayoutOptions.FillAndExpand,Children= { this.createdBySection,browser }}  ;
        }
    }
}
