/*
 * Shows a caption and a picker for choosing a user. The picker shows display names, while Value
 * exchanges user ids as strings. The constructor lists every user from App.Runtime.Users and then
 * sets the starting id through Value. The getter and setter query the runtime user list again on
 * each call rather than keeping a copy.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Syncfusion.XForms.MaskedEdit;
using Syncfusion.SfNumericTextBox.XForms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditUserListCell : EditCell
    {
        private Label KeyLabel;
        private Picker ValuePicker;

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
        public override string Value
        {
            get
            {
                if (ValuePicker.SelectedIndex >= 0)
                {
                    string user = ValuePicker.Items[ValuePicker.SelectedIndex];
                    // The match is by display name, so two users with the same name resolve to the
                    // first one in the list. A name no longer present reads as "0".
                    if (CylaNix.App.Runtime.Users.GetUsers().Exists(x => x.display_name == user))
                    {
                        return CylaNix.App.Runtime.Users.GetUsers().First(x => x.display_name == user).id.ToString();
                    }
                }
                return "0";
            }
            set
            {
                int int_value = 0;
                // Zero, negative or non-numeric input clears the selection, as in the status and
                // milestone rows.
                if (int.TryParse(value, out int_value) && int_value > 0)
                {
                    User user = null;
                    // For value "5", this finds the user with id 5 and selects the picker row
                    // holding that user's display name. An unknown id, or a name missing from the
                    // picker, keeps the previous selection.
                    if (CylaNix.App.Runtime.Users.GetUsers().Exists(u => u.id == int_value))
                    {
                        user = CylaNix.App.Runtime.Users.GetUsers().First(x => x.id == int_value);
                    }
                    if (user != null)
                    {
                        int index = ValuePicker.Items.IndexOf(user.display_name);
                        if (index >= 0) {
                            ValuePicker.SelectedIndex = index;
                        }
                    }
                }
                else
                {
                    ValuePicker.SelectedIndex = -1;
                }
                // Raised on every assignment, even when nothing was selected.
                OnPropertyChanged("Value");
            }
        }
        public EditUserListCell(string name, string value) {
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

            KeyLabel.Text = name;

            // Rows follow the order the runtime returns the users in.
            foreach (User user in CylaNix.App.Runtime.Users.GetUsers())
            {
                ValuePicker.Items.Add(user.display_name);
            }
            // This must follow filling the picker, or the starting id cannot be matched.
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
