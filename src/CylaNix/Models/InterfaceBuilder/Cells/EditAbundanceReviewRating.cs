/*
 * Edits a whole-number rating with a star control next to a name label, and passes the rating
 * around as a string that is parsed into the control and read back with ToString. Color changes
 * repaint the label and the filled stars, while the unfilled stars keep a fixed black outline and
 * white fill.
 */
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    class EditAbundanceReviewRating : EditCell
    {
        Label Display;
        protected SfRating Rating;

        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Display.TextColor = PrimaryColor;
        }
        protected override void OnSecondaryColorChanged()
        {
            base.OnSecondaryColorChanged();
            Rating.RatingSettings.RatedFill = SecondaryColor;
            Rating.RatingSettings.RatedStroke = SecondaryColor;
        }

        public override string Value {
            get
            {
                return Rating.Value.ToString();
            }
            set
            {
                int res;
                // Empty text or text that is not an integer, such as "2.5" or "abc", resets the
                // rating to 0 instead of keeping the old value.
                if (!string.IsNullOrEmpty(value) && int.TryParse(value, out res))
                {
                    Rating.Value = res;
                    return;
                }
                Rating.Value = 0;
            }
        }

        public EditAbundanceReviewRating(string name, string value)
        {
            Display = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            Rating = new SfRating() { HorizontalOptions = LayoutOptions.FillAndExpand, Precision = Precision.Standard, ItemSize = (int)Device.GetNamedSize(NamedSize.Small, typeof(Label)), RatingSettings = new SfRatingSettings() { UnRatedStroke = Color.Black, UnRatedFill = Color.White } };
            // The first value goes through the property, so it gets the same parsing and the same
            // fallback to 0.
            Value = value;

            Display.Text = name;
            var Holder = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            Holder.Children.Add(Display);
            Holder.Children.Add(Rating);

            this.SetupView(Holder);
        }
    }
}
