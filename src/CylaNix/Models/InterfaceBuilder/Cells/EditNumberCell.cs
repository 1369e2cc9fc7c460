/*
 * Shows a caption and a Syncfusion numeric box that parses values as doubles, shows no decimal
 * digits and may be left empty. Value reads the box as a string, and the setter writes a parsed
 * double into it. The box's ValueChanged handler feeds back into Value, so listeners are told
 * after each committed edit.
 */
using System;
using Xamarin.Forms;
using Syncfusion.XForms.MaskedEdit;
using Syncfusion.SfNumericTextBox.XForms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditNumberCell : EditCell
    {
        private Label Display;
        /// <summary>
        /// Protected so that derived rows can reconfigure the box.
        /// </summary>
        protected SfNumericTextBox Text;

        public override string Value
        {
            get
            {
                // A cleared box (AllowNull) reads as empty.
                return Text.Value?.ToString() ?? "";
            }
            set
            {
                Double d;
                // Empty or unparseable text leaves the number already in the box untouched but
                // still raises the notification. For example, "abc" keeps the old number, and ""
                // does not clear the box.
                if (!String.IsNullOrEmpty(value) && Double.TryParse(value,out d))
                {
                    Text.Value = d;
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

        public EditNumberCell(string name, string value)
        {
            Display = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Text = new SfNumericTextBox()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ValueChangeMode = ValueChangeMode.OnLostFocus,
                ParserMode = Parsers.Double,
                FormatString = "n",
                MaximumNumberDecimalDigits=0,
                AllowNull = true,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))

            };

            Display.Text = name;
            Text.Watermark = "Type Here...";
            Value = value;           
            // Attached after the first Value assignment, so that assignment does not run through
            // the handler.
            Text.ValueChanged += new SfNumericTextBox.ValueEventHandler(Text_ValueChanged);
            Double d;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out d))
            {
                Text.Value = d;
            }
            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;
            cellWrapper.VerticalOptions = LayoutOptions.Center;

            cellWrapper.Children.Add(Display);
            cellWrapper.Children.Add(Text);

            SetupView(cellWrapper);
        }

        void Text_ValueChanged(object sender, ValueEventArgs eventArgs)
        {
            // A cleared box gives null here. The setter then leaves the box alone and only raises
            // the change.
            Value = Text.Value?.ToString();
        }
    }
}
