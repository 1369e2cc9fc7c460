/*
 * Edits a money amount in a numeric text box shown in currency format beside a name label, and the
 * box may be left empty. The setter parses Value text as a double, and the getter returns the
 * box's value as text, or an empty string when the box holds null. Edits in the box are passed
 * back through Value, so listeners get a Value change notice.
 */
using System;
using Xamarin.Forms;
using Syncfusion.SfNumericTextBox.XForms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditCurrencyCell : EditCell
    {
        Label Display;
        protected SfNumericTextBox Text;

        public override string Value
        {
            get
            {
                return Text.Value?.ToString() ?? "";
            }
            set
            {
                double result;
                // Empty or unparsable text leaves the current amount unchanged, but the change
                // notice is still raised.
                if (!string.IsNullOrEmpty(value) && double.TryParse(value, out result))
                {
                    Text.Value = result;
                }

                OnPropertyChanged("Value");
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

        public EditCurrencyCell(string name, string value)
        {
            Display = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            Text = new SfNumericTextBox { HorizontalOptions = LayoutOptions.FillAndExpand, BorderColor = Color.Transparent, ValueChangeMode = ValueChangeMode.OnKeyFocus, ParserMode = Parsers.Decimal, FormatString = "C", AllowNull = true, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };

            Display.Text = name;
            Text.Watermark = "Type Here...";
            Value = value;

            // The handler is attached after the first Value assignment, so that assignment does
            // not go through it.
            Text.ValueChanged += Text_ValueChanged;

            decimal output;
            // The initial text is parsed again, this time as a decimal, after the handler is
            // attached, so this assignment can raise ValueChanged and a Value notice.
            if (!string.IsNullOrEmpty(value) && Decimal.TryParse(value, out output))
            {
                Text.Value = output;
            }

            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(Display);
            Holder.Children.Add(Text);

            this.SetupView(Holder);
        }

        private void Text_ValueChanged(object sender, ValueEventArgs eventArgs)
        {
            Value = Text.Value?.ToString();
        }
    }
}
