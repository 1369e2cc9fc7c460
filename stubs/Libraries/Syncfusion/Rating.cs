// Stand-in for Syncfusion.SfRating.XForms (Syncfusion Essential Studio for Xamarin: SfRating),
// built from plain Xamarin.Forms Labels: ItemCount stars, Value of them filled; tapping a star rates.
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public enum Precision { Exact, Standard }

    public class SfRatingSettings : BindableObject
    {
        public static readonly BindableProperty RatedFillProperty =
            BindableProperty.Create(nameof(RatedFill), typeof(Color), typeof(SfRatingSettings), Color.Default);
        public static readonly BindableProperty RatedStrokeProperty =
            BindableProperty.Create(nameof(RatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);

        public Color RatedFill
        {
            get { return (Color)GetValue(RatedFillProperty); }
            set { SetValue(RatedFillProperty, value); }
        }

        public Color RatedStroke
        {
            get { return (Color)GetValue(RatedStrokeProperty); }
            set { SetValue(RatedStrokeProperty, value); }
        }

        public Color UnRatedFill { get; set; }
        public Color UnRatedStroke { get; set; }
    }

    public class SfRating : ContentView
    {
        private readonly StackLayout stars = new StackLayout { Orientation = StackOrientation.Horizontal };
        private double value;
        private int itemCount = 5;
        private int itemSize = 20;
        private SfRatingSettings settings;

        public SfRating()
        {
            RatingSettings = new SfRatingSettings();
            Content = stars;
        }

        public bool ReadOnly { get; set; }
        /// <summary>
        /// Precision is ignored: a star is filled only when its number is at most Value, so 3.5
        /// fills three stars, and a tap always rates a whole number, whereas SfRating with
        /// Precision.Exact would draw the partial star.
        /// </summary>
        public Precision Precision { get; set; }

        public double Value
        {
            get { return value; }
            set { this.value = value; Draw(); }
        }

        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; Draw(); }
        }

        public int ItemSize
        {
            get { return itemSize; }
            set { itemSize = value; Draw(); }
        }

        // Not a child of the rating: it keeps its own BindingContext.
        public SfRatingSettings RatingSettings
        {
            get { return settings; }
            set
            {
                if (settings != null)
                    settings.PropertyChanged -= OnSettingsChanged;
                settings = value;
                settings.PropertyChanged += OnSettingsChanged;
                Draw();
            }
        }

        private void OnSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Draw();
        }

        private void Draw()
        {
            stars.Children.Clear();
            for (int i = 1; i <= itemCount; i++)
            {
                int rating = i;
                bool rated = i <= value;
                // Only RatedFill and UnRatedStroke colour the stars here, while RatedStroke and
                // UnRatedFill are never drawn.
                var star = new Label
                {
                    Text = rated ? "\u2605" : "\u2606",
                    FontSize = itemSize,
                    TextColor = rated ? settings.RatedFill : settings.UnRatedStroke
                };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    if (!ReadOnly)
                        Value = rating;
                };
                star.GestureRecognizers.Add(tap);
                stars.Children.Add(star);
            }
        }
    }
}
