/*
 * Shows a caption and a chevron for a long text value that is not edited here. The value lives in
 * a private field, apart from any visible control, and Value reports it with a change
 * notification. None of the controls in this row show the text itself.
 */
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditTextAreaCell : EditCell
    {
        private Label Display;
        private FALabel Text;
        /// <summary>
        /// Backs Value. The visible label only ever shows the chevron glyph.
        /// </summary>
        string text;
        public override string Value
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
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

        public EditTextAreaCell(string name,string value)
        {
            Display = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Text = new FALabel()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = FontAwesome.ChevronRight,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(FALabel))
            };
            // Assigned to the field directly, so no change is raised during construction.
            text = value;
            Display.Text = name;
         
            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;

            cellWrapper.Children.Add(Display);
            cellWrapper.Children.Add(Text);

            SetupView(cellWrapper);
        }
    }
}
