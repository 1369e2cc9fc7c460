// Stand-in for Syncfusion.SfDataGrid.XForms and Syncfusion.Data (Syncfusion Essential Studio for Xamarin:
// SfDataGrid), built from plain Xamarin.Forms views: a header line and one tappable line per item,
// one Label per GridTextColumn, sorted by the SortColumnDescriptions.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.Data
{
    public enum ListSortDirection { Ascending, Descending }
}

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridTextColumn
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public double MinimumWidth { get; set; }
        public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;
    }

    public class SortColumnDescription
    {
        public string ColumnName { get; set; }
        public Syncfusion.Data.ListSortDirection SortDirection { get; set; }
    }

    public class GridTappedEventArgs : EventArgs
    {
        public object RowData { get; internal set; }
    }

    public class SfDataGrid : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfDataGrid), false);

        private readonly StackLayout rows = new StackLayout { Spacing = 0 };
        private IEnumerable itemsSource;

        public SfDataGrid()
        {
            var busy = new ActivityIndicator();
            busy.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsBusy), source: this));
            busy.SetBinding(IsVisibleProperty, new Binding(nameof(IsBusy), source: this));
            var pull = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            pull.Swiped += (s, e) =>
            {
                if (AllowPullToRefresh && PullToRefreshCommand != null)
                    PullToRefreshCommand.Execute(null);
            };
            GestureRecognizers.Add(pull);
            Columns.CollectionChanged += (s, e) => Fill();
            SortColumnDescriptions.CollectionChanged += (s, e) => Fill();
            Content = new StackLayout { Children = { busy, new ScrollView { Orientation = ScrollOrientation.Both, Content = rows } } };
        }

        /// <summary>
        /// AutoGenerateColumns is stored but ignored here, so only the GridTextColumns put in
        /// Columns are shown; SfDataGrid builds columns from the item properties when it is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        /// <summary>
        /// AllowSorting, AllowTriStateSorting and AllowMultiSorting are ignored, since tapping a
        /// header never changes SortColumnDescriptions in this stub, whereas SfDataGrid sorts on a
        /// header tap when AllowSorting is set.
        /// </summary>
        public bool AllowSorting { get; set; }
        public bool AllowTriStateSorting { get; set; }
        public bool AllowMultiSorting { get; set; }
        public bool AutoExpandGroups { get; set; }
        public bool AllowPullToRefresh { get; set; }
        public ICommand PullToRefreshCommand { get; set; }
        public ObservableCollection<GridTextColumn> Columns { get; } = new ObservableCollection<GridTextColumn>();
        public ObservableCollection<SortColumnDescription> SortColumnDescriptions { get; } = new ObservableCollection<SortColumnDescription>();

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

        public event EventHandler<GridTappedEventArgs> GridTapped;

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            rows.Children.Clear();
            rows.Children.Add(Line(null));
            var items = (itemsSource ?? new object[0]).Cast<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (SortColumnDescription sort in SortColumnDescriptions)
            {
                Func<object, object> key = item => item?.GetType().GetProperty(sort.ColumnName)?.GetValue(item);
                bool down = sort.SortDirection == Syncfusion.Data.ListSortDirection.Descending;
                sorted = sorted == null ? (down ? items.OrderByDescending(key) : items.OrderBy(key)) : (down ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }
            foreach (object item in (sorted ?? items).ToList())
                rows.Children.Add(Line(item));
        }

        // One line of Labels: the header texts for null, else the item's mapped values.
        private View Line(object item)
        {
            var line = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (GridTextColumn column in Columns)
            {
                var cell = new Label { WidthRequest = column.MinimumWidth, LineBreakMode = column.LineBreakMode };
                if (item == null)
                {
                    cell.Text = column.HeaderText;
                    cell.FontAttributes = FontAttributes.Bold;
                }
                else
                    cell.SetBinding(Label.TextProperty, column.MappingName);
                line.Children.Add(cell);
            }
            line.BindingContext = item;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => GridTapped?.Invoke(this, new GridTappedEventArgs { RowData = item });
            line.GestureRecognizers.Add(tap);
            return line;
        }
    }
}
