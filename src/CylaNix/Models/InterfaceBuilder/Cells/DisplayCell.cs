/*
 * A read-only row that shows a name label and a value label side by side in a horizontal stack,
 * with the name in the primary color and the value in the secondary color. Key and Value read and
 * write the texts of those two labels directly, and the cell turns validation off because there is
 * nothing to edit.
 */
using Xamarin.Forms;
using CylaNix.Interfaces.Cells;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class DisplayCell : EditCell, IDisplayCell
    {
        private Label Display;
        private Label Text;

        /// <summary>
        /// Reads and writes the value label's text as it is; unlike the constructor, the setter
        /// does not replace null or empty text with a space.
        /// </summary>
        public override string Value
        {
            get
            {
                return Text.Text;
            }
            set
            {
                Text.Text = value;
            }
        }
        public string Key
        {
            get { return Display.Text; }
            set
            {
                Display.Text = value;
            }
        }

        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Display.TextColor = PrimaryColor;
        }
        protected override void OnSecondaryColorChanged()
        {
            base.OnSecondaryColorChanged();
            Text.TextColor = SecondaryColor;
        }

        public DisplayCell(string name, string value)
        {
            Display = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            Text = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            NeedsValidation = false;

            Display.Text = name;
            // An empty or null value becomes a single space, so the value label still takes its
            // place in the row.
            if (string.IsNullOrEmpty(value))
                Text.Text = " ";
            else
                Text.Text = value;

            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(Display);
            Holder.Children.Add(Text);

            this.SetupView(Holder);
        }
    }
}
