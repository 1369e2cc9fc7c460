/*
 * Edits a date and a time with two pickers stacked one above the other, beside a name label. The
 * Value text is kept apart from the pickers. It starts as the constructor's text and is rebuilt as
 * the short date, a space and the time of day each time the date picker raises DateSelected or the
 * time picker's Time changes. Setting Value parses one string into both pickers. An empty initial
 * value puts the date on the first of the current month and leaves the time at the picker's
 * default.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditDateTimeCell : EditCell
    {
        Label KeyLabel;
        DatePicker ValueDatePicker;
        TimePicker ValueTimePicker;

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
                // One parse feeds both pickers; a parsed time of 14:30, for example, sets the time
                // picker to 14:30:00. Text that doesn't parse changes neither picker.
                if (value != null && DateTime.TryParse(value, out output))
                {
                    ValueDatePicker.Date = output;
                    ValueTimePicker.Time = output.TimeOfDay;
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
            ValueTimePicker.TextColor = SecondaryColor;
        }

        public EditDateTimeCell(string name, string value)
        {

            KeyLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            ValueDatePicker = new DatePicker { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker)) };
            ValueTimePicker = new TimePicker { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(TimePicker)) };

            selected_value = value;

            KeyLabel.Text = name;
            if (!String.IsNullOrEmpty(value))
            {
                Value = value;
            }
            else
            {
                ValueDatePicker.Date = DateTime.Parse((DateTime.Now.Month.ToString() + "/1/" + DateTime.Now.Year));
            }
            ValueDatePicker.DateSelected += (object sender, DateChangedEventArgs e) =>
            {
                selected_value = ValueDatePicker.Date.ToString("d") + " " + ValueTimePicker.Time;
            };
            ValueTimePicker.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                // PropertyChanged is raised for every property, so only a change to Time rebuilds
                // the text. The time is appended as a TimeSpan, for example 09:05:00.
                if(e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    selected_value = ValueDatePicker.Date.ToString("d") + " " + ValueTimePicker.Time;
            };

            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(KeyLabel);
            Holder.Children.Add(new StackLayout() { Orientation = StackOrientation.Vertical, Children = { ValueDatePicker, ValueTimePicker } });

            this.SetupView(Holder);
        }
    }
}
