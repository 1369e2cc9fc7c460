// Stand-in for Syncfusion.ListView.XForms (Syncfusion Essential Studio for Xamarin: SfListView),
// built from plain Xamarin.Forms views: one tappable row per item of ItemsSource.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { Height, DynamicHeight }

    public enum SelectionMode { None, Single, Multiple }

    public enum LoadMoreOption { None, Manual }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; internal set; }
    }

    /// <summary>Lays the rows out in one column; reached through SfListView.LayoutManager.</summary>
    public class LayoutBase
    {
        internal SfListView List;

        public void ScrollToRowIndex(int rowIndex, bool disableAnimation)
        {
            if (List == null || rowIndex < 0 || rowIndex >= List.Rows.Count)
                return;
            _ = List.Scroller.ScrollToAsync(List.Rows[rowIndex], ScrollToPosition.MakeVisible, !disableAnimation);
        }
    }

    /// <summary>Lays the rows out SpanCount to a line.</summary>
    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfListView), false);

        internal readonly System.Collections.Generic.List<View> Rows = new System.Collections.Generic.List<View>();
        internal readonly ScrollView Scroller = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
        private readonly StackLayout outer = new StackLayout { Spacing = 0 };
        private readonly StackLayout inner = new StackLayout { Spacing = 0 };
        private readonly StackLayout rows = new StackLayout { Spacing = 0 };
        private readonly ContentView header = new ContentView();
        private readonly ContentView footer = new ContentView();
        private readonly Button loadMore = new Button { Text = "Load More", IsVisible = false };
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate, headerTemplate, footerTemplate;
        private LayoutBase layoutManager;
        private ICommand loadMoreCommand;
        private bool stickyHeader, stickyFooter;

        public SfListView()
        {
            var busy = new ActivityIndicator();
            busy.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsBusy), source: this));
            busy.SetBinding(IsVisibleProperty, new Binding(nameof(IsBusy), source: this));
            loadMore.Clicked += (s, e) => loadMoreCommand?.Execute(null);
            outer.Children.Add(busy);
            Scroller.Content = inner;
            LayoutManager = new LayoutBase();
            Arrange();
            Content = outer;
        }

        /// <summary>
        /// AutoFitMode and ItemSize are stored but never read, so each row takes the height of its
        /// content; SfListView uses ItemSize as the item height when it does not fit items to their
        /// content.
        /// </summary>
        public AutoFitMode AutoFitMode { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public Thickness ItemSpacing { get; set; }
        public double ItemSize { get; set; }
        /// <summary>
        /// Selecting only stores the item here: no row is highlighted and SelectedItem is a plain
        /// property, unlike SfListView, where it is a bindable property and the selected row is
        /// drawn highlighted.
        /// </summary>
        public object SelectedItem { get; set; }
        public LoadMoreOption LoadMoreOption { get; set; }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnItemsChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged now)
                    now.CollectionChanged += OnItemsChanged;
                Fill();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; Fill(); }
        }

        public DataTemplate HeaderTemplate
        {
            get { return headerTemplate; }
            set { headerTemplate = value; header.Content = value?.CreateContent() as View; }
        }

        public DataTemplate FooterTemplate
        {
            get { return footerTemplate; }
            set { footerTemplate = value; footer.Content = value?.CreateContent() as View; }
        }

        public bool IsStickyHeader
        {
            get { return stickyHeader; }
            set { stickyHeader = value; Arrange(); }
        }

        public bool IsStickyFooter
        {
            get { return stickyFooter; }
            set { stickyFooter = value; Arrange(); }
        }

        public LayoutBase LayoutManager
        {
            get { return layoutManager; }
            set { layoutManager = value; value.List = this; Fill(); }
        }

        public ICommand LoadMoreCommand
        {
            get { return loadMoreCommand; }
            set
            {
                loadMoreCommand = value;
                if (value != null)
                    value.CanExecuteChanged += (s, e) => ShowLoadMore();
                ShowLoadMore();
            }
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public void ForceUpdateItemSize()
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// The index is ignored, so the whole list is measured again rather than only that item.
        /// </summary>
        public void ForceUpdateItemSize(int index)
        {
            InvalidateMeasure();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Fill();
        }

        // Sticky header/footer stay outside the scrolled part.
        private void Arrange()
        {
            while (outer.Children.Count > 1)
                outer.Children.RemoveAt(1);
            inner.Children.Clear();
            (stickyHeader ? outer : inner).Children.Add(header);
            outer.Children.Add(Scroller);
            inner.Children.Add(rows);
            inner.Children.Add(loadMore);
            (stickyFooter ? outer : inner).Children.Add(footer);
        }

        private void Fill()
        {
            rows.Children.Clear();
            Rows.Clear();
            int span = Math.Max(1, (layoutManager as GridLayout)?.SpanCount ?? 1);
            Grid line = null;
            if (itemsSource != null)
            {
                foreach (object item in itemsSource)
                {
                    View row = MakeRow(item);
                    if (row == null)
                        continue;
                    if (span == 1)
                        rows.Children.Add(row);
                    else
                    {
                        if (Rows.Count % span == 0)
                        {
                            line = new Grid { ColumnSpacing = 0 };
                            for (int c = 0; c < span; c++)
                                line.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                            rows.Children.Add(line);
                        }
                        line.Children.Add(row, Rows.Count % span, 0);
                    }
                    Rows.Add(row);
                }
            }
            ShowLoadMore();
        }

        private View MakeRow(object item)
        {
            DataTemplate template = itemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : itemTemplate;
            object content = template?.CreateContent();
            if (content is BindableObject bindable)
                bindable.BindingContext = item;
            View view = content is ViewCell cell ? cell.View : content as View;
            if (view == null)
                return null;
            var row = new ContentView { Padding = ItemSpacing, Content = view, BindingContext = item };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (SelectionMode != SelectionMode.None)
                    SelectedItem = item;
                ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
            };
            row.GestureRecognizers.Add(tap);
            return row;
        }

        private void ShowLoadMore()
        {
            loadMore.IsVisible = LoadMoreOption == LoadMoreOption.Manual && loadMoreCommand != null && loadMoreCommand.CanExecute(null);
        }
    }
}
