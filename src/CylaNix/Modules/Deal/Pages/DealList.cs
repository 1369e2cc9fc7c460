using CylaNix.ViewModels;
using System.Collections.Generic;
using CylaNix.Modules.Deal.Models;
using Xamarin.Forms;

namespace CylaNix.Modules.Deal.Pages
{
    /// <summary>
    /// Page that binds to the deal type list view model: one row per enabled deal type with its
    /// count; a row opens that type's list for the same client.
    /// </summary>
    public class DealList : ContentPage
    {
        /// <summary>
        /// Keyed by deal type; SortedList.Add throws on a repeated key, so each type may appear
        /// only once in DealTypes.
        /// </summary>
        SortedList<string, ViewCell> dealCells;
        SortedList<string, string> dealSettings;
        TableView tableView;
        TableRoot tableRoot;
        TableSection actionSection;

        ViewModels.List ViewModel;

        public DealList()
        {
            ViewModel = new ViewModels.List();

            SetupPage();
        }

        public DealList(int client_id = 0)
        {
            ViewModel = new ViewModels.List(client_id);

            SetupPage();

        }

        private void SetupPage()
        {
            BindingContext = ViewModel;
            SetBinding(TitleProperty, new Binding("Title"));

            tableRoot = new TableRoot();
            actionSection = new TableSection("Deals");

            dealCells = new SortedList<string, ViewCell>();

            dealSettings = App.Runtime.Modules.getSettings("enabled_deals");

            foreach (var dealType in ViewModel.DealTypes)
            {
                // Each label's BindingContext is the deal type item itself, not the page's view
                // model, so each row reads its own Title and DealCount.
                Label title = new Label { BindingContext = dealType, HorizontalOptions = LayoutOptions.StartAndExpand };
                title.SetBinding(Label.TextProperty, "Title");
                Label count = new Label { BindingContext = dealType, HorizontalOptions = LayoutOptions.End };
                count.SetBinding(Label.TextProperty, "DealCount");
                ViewCell cell = new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10), Children = { title, count } } };
                // CreateInstance looks for a page constructor that takes one int. The re-purchase
                // and re-sale list pages both declare one, taking the client id, so the opened
                // list keeps the same client filter.
                cell.Tapped += async (s, e) => await Navigation.PushAsync((ContentPage)System.Activator.CreateInstance(dealType.PageType, ViewModel.ClientId));
                dealCells.Add(dealType.Type, cell);
                actionSection.Add(cell);
            }

            tableRoot.Add(actionSection);

            tableView = new TableView
            {
                Root = tableRoot,
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            // The table is wrapped in a StackLayout, and StartAndExpand on the table lets it take
            // only the height its rows need at the top.
            Content = new StackLayout()
            {
                Children = { tableView }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Counts are fetched here as well as in the view model constructor, so coming back
            // from a deal list shows fresh numbers from the server.
            ViewModel.UpdateDealCount();
        }
    }
}
