/*
 * Edits a choice from a fixed list of option strings with a picker, and reports the choice as the
 * option's position in that list, not as its text. The constructor adds the options to the picker
 * in order and sets the initial value only when that value is non-empty and the list has entries.
 * The getter maps the picked item back to its index.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
	public class EditBooleanCell : EditCell
	{
		Label KeyLabel;
		Picker ValuePicker;

        /// <summary>
        /// The options as passed to the constructor; their positions are the numbers that Value
        /// reads and writes.
        /// </summary>
        string[] values;

        public override string Value
        {
            get
            {
                // SelectedIndex is -1 when nothing is picked, and that case returns the empty
                // string.
                if (ValuePicker.SelectedIndex >= 0)
                {
                    for(int i = 0; i <= values.Length; i++)
                    {
                        if(values[i] == ValuePicker.Items[ValuePicker.SelectedIndex])
                            return i.ToString();
                    }
                }
                return "";
               
            }
            set
            {
                if (values.Length > 0)
                {
                    // The incoming text is read as a position. For example, "1" with options
                    // {"No","Yes"} picks "Yes". The picker is then searched by text, and an option
                    // it doesn't contain clears the selection.
                    string option = values[int.Parse(value)];
                    int index = ValuePicker.Items.IndexOf(option);
                    if (index >= 0)
                        ValuePicker.SelectedIndex = index;
                    else
                        ValuePicker.SelectedIndex = -1;
                }
                OnPropertyChanged("Value");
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
            ValuePicker.TextColor = SecondaryColor;
        }

        public EditBooleanCell(string name, string value, string[] options)
        {
            KeyLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            ValuePicker = new Picker { HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker))};
            this.values = options;

            KeyLabel.Text = name;

            foreach (string op in this.values)
            {
                ValuePicker.Items.Add(op);
            }

            if (!String.IsNullOrEmpty(value))
            {
                if (values.Length > 0)
                    Value = value;
            }

            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(KeyLabel);
            Holder.Children.Add(ValuePicker);

            this.SetupView(Holder);
        }
	}
}
