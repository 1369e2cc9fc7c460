/*
 * An editable form cell that shows a caption and a bin label side by side, while its Value is a
 * numeric bin id. The shown text and the id are kept apart: Value reads and writes only the id, so
 * callers change the visible text through UpdateDisplayValue. Color changes from the base cell are
 * passed on to the two labels.
 */
using CylaNix.Models.InterfaceBuilder.Cells;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Cells
{
    class EditInventoryBin : EditCell
    {
        Label Display;
        Label ValueDisplay;
        /// <summary>
        /// The id behind the cell; it is not tied to ValueDisplay's text, so the two can disagree
        /// until UpdateDisplayValue is called.
        /// </summary>
        protected int bin_id;

        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Display.TextColor = PrimaryColor;
        }

        protected override void OnSecondaryColorChanged()
        {
            base.OnSecondaryColorChanged();
            ValueDisplay.TextColor = SecondaryColor;
        }

        public override string Value 
        { 
            get 
            {
                return bin_id.ToString();
            } 

            set 
            {
                // Text that is not an int sets the id to 0, because TryParse leaves the out value
                // at 0 on failure; for example "12a" gives 0.
                int.TryParse (value, out int _value);

                bin_id = _value;
            } 
        }

        public EditInventoryBin (string display, string displayValue, int bin_id)
        {
            Display = new Label ()
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize (NamedSize.Small,typeof (Label))
            };

            ValueDisplay = new Label ()
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize (NamedSize.Small,typeof (Label))
            };

            this.bin_id = bin_id;
            Display.Text = display;
            ValueDisplay.Text = displayValue;

            var container = new StackLayout ()
            {
                Padding = new Thickness (5d),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    Display,
                    ValueDisplay
                }
            };

            SetupView(container);
        }

        public void UpdateDisplayValue (string displayValue) 
        {
            ValueDisplay.Text = displayValue;
        }
    }
}
