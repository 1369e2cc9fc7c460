/*
 * Shows a name label with a switch, and exposes the switch as the string "1" when it is on and "0"
 * when it is off. Only the label follows the primary color.
 */
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditCheckboxCell : EditCell
    {
        Label Display;
        Switch Switch;

        public override string Value {
            get
            {
                if (Switch.IsToggled)
                    return "1";
                else
                    return "0";
            }
            set
            {
                // Only the exact string "1" turns the switch on; "true", "01", null or any other
                // text turns it off.
                if (value == "1")
                    Switch.IsToggled = true;
                else
                    Switch.IsToggled = false;
                // Raised on every set, even when the switch already had that state.
                OnPropertyChanged("Value");
            }
        }



        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Display.TextColor = PrimaryColor;
        }

        public EditCheckboxCell(string name)
        {
            Display = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            Switch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand };

            Display.Text = name;
            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(Display);
            Holder.Children.Add(Switch);

            this.SetupView(Holder);
        }
    }
}
