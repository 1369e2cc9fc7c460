/*
 * Base row for labelled text entry, built on a Syncfusion SfMaskedEdit. E-mail, phone and zip-code
 * rows derive from it and reconfigure the protected box with their own masks and keyboards. The
 * box's Value is bound two-way to this row's Value, so the two stay in step in both directions.
 * Mask validation runs when focus leaves the box, and its result switches the row between
 * Highlight and Normalize.
 */
using System;
using Xamarin.Forms;
using Syncfusion.XForms.MaskedEdit;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditTextCell : EditCell
    {
        private Label Display;
        /// <summary>
        /// Protected so that derived rows can replace the mask, the keyboard and the literal
        /// handling after this constructor returns.
        /// </summary>
        protected SfMaskedEdit Text;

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

        public EditTextCell(string name,string value)
        {
            Display = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Text = new SfMaskedEdit()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                WatermarkFontSize= Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            Display.Text = name;
            Text.BindingContext = this;
            // The binding source is this row, so the box follows the row's Value property.
            Text.SetBinding(SfMaskedEdit.ValueProperty, new Binding("Value", BindingMode.TwoWay, null, null, null, this));
            Text.Watermark = "Type Here...";
            Text.MaskType = Syncfusion.XForms.MaskedEdit.MaskType.RegEx;
            // A placeholder mask. Derived rows set their own after the base constructor returns.
            Text.Mask = String.Empty;
            
            // Assigned after the binding exists.
            Value = value;

            Text.ValueChanged += new ValueChangedEventHandler(Text_ValueChanged);
            
            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;
            cellWrapper.VerticalOptions = LayoutOptions.Center;

            cellWrapper.Children.Add(Display);
            cellWrapper.Children.Add(Text);

            SetupView(cellWrapper);
        }

        void Text_ValueChanged(object sender, Syncfusion.XForms.MaskedEdit.ValueChangedEventArgs eventArgs)
        {

            // HasError is the mask's own validation result.
            if ((sender as SfMaskedEdit).HasError)
            {
                Highlight();
            } else
            {
                Normalize();
            }
        }
    }
}
