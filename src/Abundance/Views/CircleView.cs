using Xamarin.Forms;

namespace Abundance.Views
{
    /// <summary>
    /// A box drawn round: the Android renderer (Droid/Renderers/CircleViewRenderer.cs) clips it to
    /// CornerRadius, in dp.
    /// </summary>
    public class CircleView : BoxView
    {
        public static readonly new BindableProperty CornerRadiusProperty =
                   BindableProperty.Create("CornerRadius", typeof(double), typeof(CircleView), 0.0);

        public new double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
