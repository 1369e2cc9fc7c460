using CylaNix.ViewModels;
using System.Collections.Generic;
using CylaNix.Modules.Deal.Models;
using Xamarin.Forms;

namespace CylaNix.Modules.Deal.Pages
{
    /// <summary>
    /// Page that binds to the deal type list view model. The loop over deal types adds no cells, so
    /// the Deals section stays empty.
    /// </summary>
    public class DealList : ContentPage
    {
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

        /// <summary>
        /// Without an argument, the compiler picks the parameterless constructor above. Both build
        /// the same page.
        /// </summary>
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
            }

            tableRoot.Add(actionSection);

            tableView = new TableView
            {
                Root = tableRoot,
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            Content = new StackLayout()
            {
                Children = { tableView }
            };
        }
    }
}
