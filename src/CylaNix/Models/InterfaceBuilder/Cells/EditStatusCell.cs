/*
 * Shows a caption and a picker for choosing a status of one object type. The picker shows status
 * names, while Value exchanges status ids as strings. The constructor gets the statuses for the
 * type from App.Runtime.Statuses, lists their names and then sets the starting id through Value.
 * The getter maps the selected name back to its id and gives "0" when nothing is selected.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditStatusCell : EditCell
    {
        private Label KeyLabel;
        private Picker ValuePicker;
        /// <summary>
        /// Used by both the getter and the setter to translate between names and ids. The picker
        /// holds only names.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Status> statuses;
        public override string Value
        {
            get
            {
                if (ValuePicker.SelectedIndex >= 0)
                {
                    string status = ValuePicker.Items[ValuePicker.SelectedIndex];
                    // The match is by name, so when two statuses share a name the first one's id
                    // is returned.
                    Status stat = statuses.First(x => x.name == status);
                    if (stat != null)
                    {
                        return stat.id.ToString();
                    }
                }
                return "0";
            }
            set
            {
                int int_value = 0;
                // Zero, negative or non-numeric input clears the selection, so it reads back as
                // "0".
                if (int.TryParse(value, out int_value) && int_value>0) 
                {                
                // For value "3", this finds the status with id 3, looks up the picker row of its
                // name and selects that row. An unknown id, or a name missing from the picker,
                // keeps the previous selection instead of clearing it.
                Status stat = statuses.FirstOrDefault(x => x.id == int_value);
                    if (stat != null)
                    {
                        int index = ValuePicker.Items.IndexOf(stat.name);
                        if (index >= 0)
                        {
                            ValuePicker.SelectedIndex = index;
                        }
                    }
                }
                else
                {       
                    ValuePicker.SelectedIndex = -1;
                }
                // Raised on every assignment, whether or not the selection changed.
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

        public EditStatusCell(string name, string value,string object_type) {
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
            // The result is enumerated here and again on each Value lookup.
            statuses = CylaNix.App.Runtime.Statuses.GetStatuses(object_type);
            KeyLabel.Text = name;

            foreach (Status stat in statuses)
            {
                ValuePicker.Items.Add(stat.name);
            }
            // This must come after the picker is filled, or no row can match.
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
