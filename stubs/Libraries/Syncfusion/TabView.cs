// Stand-in for Syncfusion.XForms.TabView (Syncfusion Essential Studio for Xamarin: SfTabView),
// built from plain Xamarin.Forms views: a strip of Buttons titled by the tabs, and the selected tab below.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabDisplayMode { ImageWithText, NoHeader }

    public enum TabHeaderPosition { Top }

    public enum OverflowMode { Scroll }

    public enum SelectionIndicatorPosition { Bottom }

    public class SelectionIndicatorSettings
    {
        public SelectionIndicatorPosition Position { get; set; }
    }

    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), null);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }

    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    public class SfTabView : ContentView
    {
        private readonly StackLayout headers = new StackLayout { Orientation = StackOrientation.Horizontal };
        private readonly ContentView selected = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        private TabItemCollection items;
        private TabDisplayMode displayMode;

        public SfTabView()
        {
            Content = new StackLayout
            {
                Children = { new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = headers }, selected }
            };
        }

        public TabHeaderPosition TabHeaderPosition { get; set; }
        public OverflowMode OverflowMode { get; set; }
        /// <summary>
        /// These three settings are held but ignored, so the strip always sits on top and scrolls,
        /// with no selection indicator drawn. Syncfusion's SfTabView applies each of them.
        /// </summary>
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }

        public TabDisplayMode DisplayMode
        {
            get { return displayMode; }
            // Every mode other than NoHeader shows the same text-only buttons here. Syncfusion's
            // ImageWithText also draws each tab's icon beside its title.
            set { displayMode = value; headers.IsVisible = value != TabDisplayMode.NoHeader; }
        }

        public TabItemCollection Items
        {
            get { return items; }
            set
            {
                if (items != null)
                    items.CollectionChanged -= OnItemsChanged;
                items = value;
                if (items != null)
                    items.CollectionChanged += OnItemsChanged;
                Fill();
            }
        }

        private void OnItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            headers.Children.Clear();
            foreach (SfTabItem item in items ?? new TabItemCollection())
            {
                var header = new Button();
                header.SetBinding(Button.TextProperty, new Binding(nameof(SfTabItem.Title), source: item));
                header.Clicked += (s, e) => selected.Content = item;
                headers.Children.Add(header);
            }
            if (items == null || !items.Contains(selected.Content as SfTabItem))
                selected.Content = items != null && items.Count > 0 ? items[0] : null;
        }
    }
}
