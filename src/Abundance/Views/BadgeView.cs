/*
 * Draws a small round badge as a CircleView with a Label centred over it, both stacked in the same
 * Grid cell. Three bindable properties hold the text and the two colours, and each one's change
 * callback pushes the new value straight into the matching child control. Size and font size are
 * plain properties that write to the children directly.
 */
using Xamarin.Forms;

namespace Abundance.Views
{
    public class BadgeView : Grid
    {
        /// <summary>
        /// Defaults to "0"; the callback only runs when the value changes, so the constructor has
        /// to copy this default into the label itself.
        /// </summary>
        public static BindableProperty TextProperty =
                   BindableProperty.Create("Text", typeof(string), typeof(BadgeView),
                                        "0",
                                        BindingMode.TwoWay,
                                        propertyChanged: (bindable, oldVal, newVal) =>
                                        {
                                            var control = (BadgeView)bindable;
                                            control.BadgeLabel.Text = (string)newVal;
                                        });

        /// <summary>
        /// Defaults to White, the same colour the constructor gives the circle, which it then sets
        /// again from this property.
        /// </summary>
        public static BindableProperty BadgeColorProperty =
                   BindableProperty.Create("BadgeColor", typeof(Color), typeof(BadgeView),
                                         Color.White,
                                        BindingMode.TwoWay,
                                        propertyChanged: (bindable, oldVal, newVal) =>
                                        {
                                            var control = (BadgeView)bindable;
                                            control.BadgeCircle.BackgroundColor = (Color)newVal;
                                        });

        /// <summary>
        /// Defaults to Black, matching the label's initial TextColor, which is why the constructor
        /// does not copy this value across.
        /// </summary>
        public static BindableProperty BadgeTextColorProperty =
                   BindableProperty.Create("BadgeTextColor", typeof(Color), typeof(BadgeView),
                                         Color.Black,
                                        BindingMode.TwoWay,
                                        propertyChanged: (bindable, oldVal, newVal) =>
                                        {
                                            var control = (BadgeView)bindable;
                                            control.BadgeLabel.TextColor = (Color)newVal;
                                        });

        public CircleView BadgeCircle;
        public Label BadgeLabel;
        /// <summary>
        /// Keeps the badge square by writing one value to both height and width of the grid and the
        /// circle, and the corner radius gets that same value. The getter reads only the grid's
        /// HeightRequest. The setter needs BadgeCircle to exist, which the constructor guarantees
        /// before any object-initializer setter runs.
        /// </summary>
        public double BadgeSize
        {
            get => HeightRequest;
            set
            {
                HeightRequest = value;
                WidthRequest = value;
                BadgeCircle.HeightRequest = value;
                BadgeCircle.WidthRequest = value;
                BadgeCircle.CornerRadius = value;
            }
        }
        /// <summary>
        /// Not bindable, so bindings cannot target it; it reads and writes the label's font size,
        /// which the constructor sets to 10.
        /// </summary>
        public double TextSize
        {
            get => BadgeLabel.FontSize;
            set => BadgeLabel.FontSize = value;
        }
        
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public Color BadgeColor
        {
            get => (Color)GetValue(BadgeColorProperty);
            set => SetValue(BadgeColorProperty, value);
        }
        public Color BadgeTextColor
        {
            get => (Color)GetValue(BadgeTextColorProperty);
            set => SetValue(BadgeTextColorProperty, value);
        }
        /// <summary>
        /// The children must be created here, before any property setter that touches them can run.
        /// </summary>
        public BadgeView()
        {
            BadgeCircle = new CircleView()
            {
                HeightRequest = 16,
                WidthRequest = 16,
                CornerRadius = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            BadgeLabel = new Label()
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 10,
            };
            HeightRequest = 16;
            WidthRequest = 16;
            // At this point Text and BadgeColor still hold their defaults ("0" and White), which
            // never raised a change callback, so they are copied in by hand.
            BadgeLabel.Text = Text;
            BadgeCircle.BackgroundColor = BadgeColor;
            // The label is added after the circle so it is drawn on top of it in the shared cell.
            Children.Add(BadgeCircle);
            Children.Add(BadgeLabel);
        }

    }
}
