/*
 * Placeholder row that shows only a caption and carries a value it never displays or edits. Unlike
 * the other rows, its Value setter raises no change notification. Only the primary colour is
 * applied, to the caption.
 */
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EmptyCell : EditCell
    {
        /// <summary>
        /// Kept exactly as given. Nothing on screen reflects it.
        /// </summary>
        string _value;
        Label Label;

        public override string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Label.TextColor = PrimaryColor;
        }
        public EmptyCell(string name,string value) {
            Label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            _value = value;

            Label.Text = name;
            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;
            cellWrapper.VerticalOptions = LayoutOptions.Center;

            cellWrapper.Children.Add(Label);

            SetupView(cellWrapper);
        }
    }
}
