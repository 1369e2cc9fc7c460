/*
 * Shows a caption and a picker for choosing a milestone of one object type. The picker shows
 * milestone names, while Value exchanges milestone ids as strings. The constructor loads the
 * milestones for the type from the runtime, lists their names and then sets the starting id
 * through Value. The getter maps the selected name back to its id and returns "0" when nothing is
 * selected.
 */
using System;
using System.Linq;
using static CylaNix.App.Runtime;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditMilestoneCell : EditCell
    {
        private Label KeyLabel;
        private Picker ValuePicker;
        /// <summary>
        /// Kept so that names and ids can be translated both ways. The picker holds only names, so
        /// every match is made by name.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Milestone> milestones;
        public override string Value
        {
            get
            {
                if (ValuePicker.SelectedIndex >= 0)
                {
                    string name = ValuePicker.Items[ValuePicker.SelectedIndex];
                    // The match is by name, so when two milestones share a name the first one's id
                    // is returned.
                    Milestone milestone = milestones.First(x => x.name == name);
                    if (milestone != null)
                    {
                        return milestone.id.ToString();
                    }
                }
                return "0";
            }
            set
            {
                int int_value = 0;
                // Zero, negative or non-numeric input clears the selection, so it reads back as
                // "0".
                if (int.TryParse(value,out int_value) && int_value>0) 
                {                
                    // For value "12", this finds the milestone with id 12, looks up the picker row
                    // of its name and selects that row. An id with no milestone, or a name missing
                    // from the picker, leaves the previous selection in place rather than clearing
                    // it.
                    Milestone milestone = milestones.FirstOrDefault(x => x.id == int_value);
                    if (milestone != null) {
                        int index = ValuePicker.Items.IndexOf(milestone.name);
                        if (index >= 0) {
                            ValuePicker.SelectedIndex = index;
                        }
                    }
                }
                else
                {       
                    ValuePicker.SelectedIndex = -1;
                }
                // Raised on every assignment, whether or not the selection moved.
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

        public EditMilestoneCell(string name, string value,string object_type) {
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
            // The result is enumerated here and again by each Value get or set lookup.
            milestones = Milestones.GetMilestones(object_type);
            KeyLabel.Text = name;

            foreach (Milestone milestone in milestones)
            {
                ValuePicker.Items.Add(milestone.name);
            }
            // This must follow filling the picker, or no row can match the starting id.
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
