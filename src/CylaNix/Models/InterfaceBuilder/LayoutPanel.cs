/*
 * Frames a widget's title and content views in a rounded border and keeps both in one collapsed
 * state. Collapsing comes either from the IsCollapsed setter or from the title view's Collapse
 * event. Each path updates the views, then either shrinks the frame to the title's height or
 * releases it back to automatic sizing.
 */
using System;
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder
{
    public class LayoutPanel : ContentView
    {
        private bool isCollapsed = false;

        private WidgetTitleView TitleView;
        private WidgetContentView ContentView;

        public bool IsCollapsed
        {
            get { return isCollapsed; }
            set
            {
                isCollapsed = value;
                TitleView.IsCollapsed = value;
                ContentView.IsCollapsed = value;
                this.DoResize();
            }
        }

        public LayoutPanel(WidgetTitleView widgetTitle, WidgetContentView widgetContent)
        {
            TitleView = widgetTitle;
            ContentView = widgetContent;

            TitleView.BackgroundColor = Color.FromRgba(0, 0, 0, 0.03);

            // A collapse toggled from the title copies its state here without calling the setter,
            // so the title view is not set again.
            TitleView.Collapse += (s, e) =>
            {
                ContentView.IsCollapsed = TitleView.IsCollapsed;
                this.isCollapsed = TitleView.IsCollapsed;
                this.DoResize();
            };

            var frame = new Frame();
            frame.HasShadow = false;
            frame.BorderColor = Color.FromRgba(0, 0, 0, 0.125);
            frame.Margin = 0;
            frame.Padding = 0;
            frame.CornerRadius = 5;

            var stack = new StackLayout();
            stack.Orientation = StackOrientation.Vertical;

            stack.Children.Add(TitleView);
            stack.Children.Add(ContentView);

            frame.Content = stack;

            Content = frame;
        }

        protected void DoResize()
        {
            if (this.IsCollapsed)
            {
                // A title that is not laid out yet has a negative Height, so the height is applied
                // when the title is first sized, and the handler then removes itself.
                if (TitleView.Height < 0)
                {
                    TitleView.SizeChanged += this.TitleView_SizeChanged;
                }
                else
                {
                    Content.HeightRequest = TitleView.Height;
                }
            }
            else
            {
                // A height of -1 drops the fixed height, so the frame sizes to both title and
                // content again.
                Content.HeightRequest = -1;
            }

            this.InvalidateMeasure();
        }

        private void TitleView_SizeChanged(System.Object sender, System.EventArgs e)
        {
            Content.HeightRequest = TitleView.Height;
            TitleView.SizeChanged -= this.TitleView_SizeChanged;
        }

        private void TitleView_Collapse(System.Object s, System.EventArgs e)
        {
            ContentView.IsCollapsed = TitleView.IsCollapsed;
            this.isCollapsed = TitleView.IsCollapsed;
            this.DoResize();
        }
    }
}
