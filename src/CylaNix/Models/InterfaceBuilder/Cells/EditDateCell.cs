/*
 * Edits a date with a picker beside a name label. The string that Value returns is kept apart from
 * the picker. It starts as the constructor's text and is replaced by the picked date in short date
 * format each time the picker raises DateSelected. An empty initial value opens the picker on the
 * first day of the current month.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditDateCell : EditCell
    {
        Label KeyLabel;
        DatePicker ValueDatePicker;

        string selected_value = "";
        
        public override string Value
        {
            get
            {
                return selected_value;
            }
            set
            {
                DateTime output;
                // Text that doesn't parse as a date leaves the picker where it was, and the notice
                // is raised either way.
                if (value != null && DateTime.TryParse(value, out output))
                {
                    ValueDatePicker.Date = output;
                }
                OnPropertyChanged(nameof(Value));
            }
        }

        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            KeyLabel.TextColor = PrimaryColor;
        }
        protected override void OnSecondaryColorChanged()
        {
            base.OnSecondaryColorChanged();
            ValueDatePicker.TextColor = SecondaryColor;
        }

        public EditDateCell(string name, string value)
        {

            KeyLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            ValueDatePicker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker)) };

            selected_value = value;

            KeyLabel.Text = name;
            if (!String.IsNullOrEmpty(value))
            { 
                Value = value;
            }
            else
            {
                // Builds month/1/year and parses it back to get day 1 of the current month. For
                // month 7 the text is "7/1/" followed by the four-digit year.
                ValueDatePicker.Date = DateTime.Parse((DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year));
            }
            ValueDatePicker.DateSelected += (object sender, DateChangedEventArgs e) =>
            {
                selected_value = ValueDatePicker.Date.ToString("d");
            };

            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(KeyLabel);
            Holder.Children.Add(ValueDatePicker);

            this.SetupView(Holder);
        }
    }
}
