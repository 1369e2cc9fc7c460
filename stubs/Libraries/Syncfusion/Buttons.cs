// Stand-in for Syncfusion.XForms.Buttons (Syncfusion Essential Studio for Xamarin: SfSegmentedControl),
// built from plain Xamarin.Forms Buttons, one per segment.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SelectionIndicatorPosition { Bottom, Fill }

    public class SelectionIndicatorSettings
    {
        public SelectionIndicatorPosition Position { get; set; }
    }

    public class SfSegmentedControl : ContentView
    {
        private readonly StackLayout segments = new StackLayout { Orientation = StackOrientation.Horizontal };
        private IEnumerable itemsSource;

        public SfSegmentedControl()
        {
            Content = segments;
        }

        /// <summary>
        /// VisibleSegmentsCount and SelectionIndicatorSettings are only stored. Every segment shows
        /// as an equal button and no selection indicator is drawn, whereas Syncfusion's control
        /// applies both settings.
        /// </summary>
        public int VisibleSegmentsCount { get; set; }
        public int SelectedIndex { get; set; }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                segments.Children.Clear();
                foreach (object item in value)
                {
                    int index = segments.Children.Count;
                    var segment = new Button { Text = item.ToString(), HorizontalOptions = LayoutOptions.FillAndExpand };
                    segment.Clicked += (s, e) =>
                    {
                        SelectedIndex = index;
                        SelectionChanged?.Invoke(this, EventArgs.Empty);
                    };
                    segments.Children.Add(segment);
                }
            }
        }

        public event EventHandler SelectionChanged;
    }
}
