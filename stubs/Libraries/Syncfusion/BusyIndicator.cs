// Stand-in for Syncfusion.SfBusyIndicator.XForms (Syncfusion Essential Studio for Xamarin: SfBusyIndicator),
// built from a plain Xamarin.Forms ActivityIndicator with its Title in a Label.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { Gear, SingleCircle, DoubleCircle, HorizontalDotsInverted, Error, ZoomingTarget, Cupertino }

    public enum TitlePlacement { Bottom, Top }

    public class SfBusyIndicator : ContentView
    {
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Color.Default);

        private readonly ActivityIndicator spinner = new ActivityIndicator { IsRunning = true };
        private readonly Label title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly StackLayout stack = new StackLayout();
        private TitlePlacement placement;
        private AnimationTypes animation;

        public SfBusyIndicator()
        {
            spinner.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(TextColor), source: this));
            title.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            stack.Children.Add(spinner);
            stack.Children.Add(title);
            Content = stack;
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public TitlePlacement TitlePlacement
        {
            get { return placement; }
            set { placement = value; stack.RaiseChild(value == TitlePlacement.Top ? (View)spinner : title); }
        }

        // The error state shows the title without the spinner.
        public AnimationTypes AnimationType
        {
            get { return animation; }
            set { animation = value; spinner.IsVisible = value != AnimationTypes.Error; }
        }

        public bool IsBusy
        {
            get { return spinner.IsRunning; }
            set { spinner.IsRunning = value; }
        }

        /// <summary>
        /// EnableAnimation is stored but has no effect here: the spinner runs whenever IsBusy is
        /// true. In Syncfusion's control, this property turns the animation on and off.
        /// </summary>
        public bool EnableAnimation { get; set; }
    }
}
