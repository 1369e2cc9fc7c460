// Stand-in for Syncfusion.XForms.ProgressBar (Syncfusion Essential Studio for Xamarin: SfLinearProgressBar,
// SfCircularProgressBar), built on a plain Xamarin.Forms ProgressBar filled by Progress between Minimum and Maximum.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class ProgressBarBase : ContentView
    {
        public static readonly BindableProperty TrackColorProperty =
            BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(ProgressBarBase), Color.Default);
        public static readonly BindableProperty ProgressColorProperty =
            BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBarBase), Color.Default);
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d,
                propertyChanged: (b, o, n) => ((ProgressBarBase)b).Draw());

        private readonly Xamarin.Forms.ProgressBar bar = new Xamarin.Forms.ProgressBar();
        private double minimum, maximum = 100;

        public ProgressBarBase()
        {
            bar.SetBinding(BackgroundColorProperty, new Binding(nameof(TrackColor), source: this));
            bar.SetBinding(Xamarin.Forms.ProgressBar.ProgressColorProperty, new Binding(nameof(ProgressColor), source: this));
            Content = bar;
        }

        public Color TrackColor
        {
            get { return (Color)GetValue(TrackColorProperty); }
            set { SetValue(TrackColorProperty, value); }
        }

        public Color ProgressColor
        {
            get { return (Color)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; Draw(); }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; Draw(); }
        }

        private void Draw()
        {
            bar.Progress = maximum > minimum ? (Progress - minimum) / (maximum - minimum) : 0;
        }
    }

    public class SfLinearProgressBar : ProgressBarBase
    {
        // The bar goes straight to the value; the animation is not drawn.
        public void SetProgress(double value, double animationDuration, Easing easing)
        {
            Progress = value;
        }
    }

    /// <summary>
    /// Draws the same straight Xamarin.Forms bar as the linear one rather than the ring that
    /// SfCircularProgressBar draws.
    /// </summary>
    public class SfCircularProgressBar : ProgressBarBase
    {
    }
}
