/*
 * Shows a caption and a picker built from a string array of options. An option written as
 * "stored|shown" displays its second part and stores its first, while a plain option is both shown
 * and stored. The constructor fills the picker and a sorted map from shown text to stored value,
 * then sets the starting value through the Value setter. That setter turns a stored value into a
 * picker row, and the getter turns the selected row back into its stored value. The colour
 * overrides tint the caption and the picker.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditDropDownCell : EditCell
    {
        private Label KeyLabel;
        private Picker ValuePicker;
        /// <summary>
        /// Keyed by the text shown in the picker. Only options that contain a pipe get an entry, so
        /// a missing key means a plain option.
        /// </summary>
        private SortedList<string, string> keyValuePairs;
        public override string Value
        {
            get
            {
                // No selection (-1) reads as an empty string. A plain option has no map entry, so
                // its shown text is returned as is.
                if (ValuePicker.SelectedIndex >= 0)
                {
                    string key = ValuePicker.Items[ValuePicker.SelectedIndex];
                    if (keyValuePairs.ContainsKey(key))
                    {
                        return keyValuePairs[key];
                    }
                    else
                    {
                        return key;
                    }
                }
                return "";
            }
            set
            {
                int index = -1;
                // Stored values are tried before shown text. For options {"1|Open"} and value "1",
                // IndexOfValue gives 0, the key at 0 is "Open", and the picker row of "Open" is
                // selected. A value that matches neither clears the selection.
                if (keyValuePairs.ContainsValue(value))
                {
                    int keyIndex = keyValuePairs.IndexOfValue(value);
                    index = ValuePicker.Items.IndexOf(keyValuePairs.Keys[keyIndex]);
                }
                else
                {
                    index = ValuePicker.Items.IndexOf(value);
                }

                if (index >= 0)
                {
                    ValuePicker.SelectedIndex = index;
                }
                else
                {
                    ValuePicker.SelectedIndex = -1;
                }
                // Raised on every assignment, even when the selected row did not change.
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
        public EditDropDownCell(string name, string value, string[] options)
        {
            KeyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            ValuePicker = new Picker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker))
            };
            keyValuePairs = new SortedList<string, string>();

            KeyLabel.Text = name;
            foreach (string option in options)
            {
                if (option.Contains("|"))
                {
                    // Only the first two pieces are used, so "a|b|c" stores "a" and shows "b".
                    // SortedList.Add throws ArgumentException when two piped options have the same
                    // shown text.
                    string[] parts = option.Split('|');
                    keyValuePairs.Add(parts[1], parts[0]);
                    ValuePicker.Items.Add(parts[1]);
                }
                else
                {
                    ValuePicker.Items.Add(option);
                }
            }

            // This must follow the loop. Run on an empty picker, IndexOf finds nothing and the
            // starting selection stays cleared.
            Value = value;

            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;
            cellWrapper.VerticalOptions = LayoutOptions.Center;

            cellWrapper.Children.Add(KeyLabel);
            cellWrapper.Children.Add(ValuePicker);
            SetupView(cellWrapper);
        }
    }
}
