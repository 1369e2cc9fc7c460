// Stand-in for Syncfusion.SfPullToRefresh.XForms (Syncfusion Essential Studio for Xamarin: SfPullToRefresh),
// built from plain Xamarin.Forms views: hosts PullableContent; a downward swipe raises Refreshing.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType { Push, SlideOnTop }

    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false);

        private readonly ContentView host = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        public SfPullToRefresh()
        {
            var spinner = new ActivityIndicator();
            spinner.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsRefreshing), source: this));
            spinner.SetBinding(IsVisibleProperty, new Binding(nameof(IsRefreshing), source: this));
            var pull = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            pull.Swiped += (s, e) =>
            {
                if (!IsRefreshing)
                    Refreshing?.Invoke(this, EventArgs.Empty);
            };
            GestureRecognizers.Add(pull);
            Content = new StackLayout { Spacing = 0, Children = { spinner, host } };
        }

        /// <summary>
        /// PullingThreshold and the refresh-content size, colour and transition settings are stored
        /// but unused, so any downward swipe raises Refreshing and no pull distance is checked.
        /// </summary>
        public double PullingThreshold { get; set; }
        public double RefreshContentWidth { get; set; }
        public double RefreshContentHeight { get; set; }
        public double RefreshContentThreshold { get; set; }
        public double ProgressStrokeWidth { get; set; }
        public Color ProgressBackgroundColor { get; set; }
        public Color ProgressStrokeColor { get; set; }
        public TransitionType TransitionMode { get; set; }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public View PullableContent
        {
            get { return host.Content; }
            set { host.Content = value; }
        }

        public event EventHandler Refreshing;
    }
}
