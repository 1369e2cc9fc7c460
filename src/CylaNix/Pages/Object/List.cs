/*
 * Shows a searchable, pull-to-refresh list of objects of one type. The constructor only stores the
 * type and capability. On first appearance OnAppearing builds the UI if it is not built yet,
 * resolving the view model and page types from the runtime object registry, and then loads the
 * data; later appearances refresh it. Filters added with AddFilter are handed to the view model at
 * the start of each load. Tapping an item opens the view page and a toolbar button opens the
 * create page, each only when the gate allows the matching acl-based permission.
 */
using System;
using System.Collections.Generic;

using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;

using CylaNix.Models;
using CylaNix.ViewModels.Object;
using Syncfusion.ListView.XForms;
using CylaNix.Views;
using CylaNix.Network;
using CylaNix.Models.Objects;

namespace CylaNix.Pages.Object
{
    public class List : ContentPage, CylaNix.Interfaces.Pages.Objects.IList
    {
        protected ViewModels.Object.List ViewModel;
        protected string acl;
        protected string object_type;

        /// <summary>
        /// Backs the same acl field that SetupPage fills in when it is empty and that forms the
        /// view- and create- permission names.
        /// </summary>
        public string Capability { get { return acl; } set { acl = value; } }
        public string ObjectType { get { return object_type; } set { object_type = value; } }

        protected SearchBar SearchObjects = new SearchBar { Placeholder = "Search" };
        protected SfListView ObjectList = new SfListView
        {
            AutoFitMode = AutoFitMode.Height,
            SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
            LoadMoreOption = LoadMoreOption.Manual,
            IsStickyHeader = true
        };
        protected SfPullToRefresh refresh = new SfPullToRefresh
        {
            PullingThreshold = 120,
            RefreshContentWidth = 40,
            RefreshContentHeight = 40,
            RefreshContentThreshold = 40,
            IsRefreshing = false,
            TransitionMode = TransitionType.Push,

        };

        /// <summary>
        /// These are defaults only: SetupPage overwrites all three from the registry, so changing
        /// them before SetupUI has no effect unless SetupPage is overridden.
        /// </summary>
        public Type ViewModelType = typeof(ViewModels.Object.List);
        public Type ViewScreenType = typeof(View);
        public Type CreateScreenType = typeof(Create);

        public bool EnableCreate { get; set;} = true;
        public bool EnableSearch { get; set;} = true;

        private bool firstLoad = true;

        /// <summary>
        /// Read at every BeginLoading, so filters added before a load take effect for that load.
        /// </summary>
        protected List<Filter> filters = new List<Filter>();

        public List(string objectType, string capability)
        {
            object_type = objectType;
            acl = capability;
        }

        public void AddFilter(Filter filter)
        {
            filters.Add(filter);
        }

        /// <summary>
        /// Does nothing until SetupViewModel has created the view model.
        /// </summary>
        public void LoadInitialData()
        {
            if (ViewModel != null)
            {
                ViewModel.LoadObjects.Execute(null);
            }
        }

        protected virtual void SetupPage()
        {
            ViewModelType = App.Runtime.Objects.GetViewModel(object_type, "list");
            CreateScreenType = App.Runtime.Objects.GetPage(object_type, "create");
            ViewScreenType = App.Runtime.Objects.GetPage(object_type, "view");
            // Objects with layouts open in the layout_view page instead of the view page.
            if(App.Runtime.Objects.GetRegisteredObject(object_type).hasLayouts)
            {
                ViewScreenType = App.Runtime.Objects.GetPage(object_type, "layout_view");
            }
            if (string.IsNullOrEmpty(acl))
            {
                if(!string.IsNullOrEmpty(App.Runtime.Objects.GetRegisteredObject(object_type).acl))
                {
                    acl = App.Runtime.Objects.GetRegisteredObject(object_type).acl;
                } else
                {
                    acl = App.Runtime.Objects.GetName(object_type, true, true).ToLower();
                }
            }
        }

        protected virtual void SetupViewModel()
        {
            // The view model type needs a constructor that takes the object type string.
            ViewModel = (ViewModels.Object.List)Activator.CreateInstance(ViewModelType, new object[] { ObjectType });
            BindingContext = ViewModel;

            SetBinding(IsBusyProperty, new Binding("IsLoading"));
            SetBinding(TitleProperty, new Binding("Title"));
        }

        protected void SetupUI()
        {
            SetupPage();
            SetupViewModel();

            ViewModel.BeginLoading += (sender, e) =>
            {
                // An empty filter list leaves the view model's Filters as they were rather than
                // clearing them.
                if(filters.Count > 0)
                {
                    ViewModel.Filters = filters;
                }
            };
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, item sizes are forced to update after each load so that rows with
                // AutoFitMode.Height resize to their content.
                ViewModel.FinishedLoading += (sender, e) =>
                {
                    ObjectList.ForceUpdateItemSize(-1);
                };
            }
            ViewModel.ErrorLoading += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };
            SearchObjects.SearchCommand = ViewModel.DoSearchCommand;
            SearchObjects.SearchCommandParameter = SearchObjects;
            // Clearing the box resets SearchText and refreshes, so the full list comes back
            // without pressing search.
            SearchObjects.TextChanged += (s, e) =>
            {
                if(string.IsNullOrEmpty(e.NewTextValue))
                {
                    ViewModel.SearchText = "";
                    ViewModel.RefreshObjects.Execute(null);
                }
            };
            switch(Device.RuntimePlatform)
            {
                case Device.Android:
                    SearchObjects.HeightRequest = 35;
                    break;
            }

            ObjectList.ItemsSource = ViewModel.Objects;
            ObjectList.ItemTemplate = new DataTemplate(ViewModel.ListViewItem);
            ObjectList.LoadMoreCommand = ViewModel.LoadMoreObjects;
            ObjectList.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoading"));
            // A header template that is already set, for example by a subclass, is kept; the
            // search bar goes into the header only when there is none and search is enabled.
            if (ObjectList.HeaderTemplate == null && EnableSearch)
            {
                ObjectList.HeaderTemplate = new DataTemplate(() =>
                {
                    StackLayout container = new StackLayout();
                    container.Padding = new Thickness(0, 0, 0, 0);
                    container.Children.Add(SearchObjects);
                    return container;
                });
            }
            refresh.PullableContent = ObjectList;
            refresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing"));
            refresh.Refreshing += Refresh_Refreshing;
            // A tap opens ViewScreenType through a constructor taking a single Model. This happens
            // only when a view page resolved and the gate allows view-<acl>.
            if (ViewScreenType != null)
            {
                if (App.Gate.Allows("view-" + acl))
                {
                    ObjectList.ItemTapped += async (sender, e) =>
                    {
                        if (e.ItemData != null)
                        {
                            ContentPage item = (ContentPage)Activator.CreateInstance(ViewScreenType, new object[] { e.ItemData as Model });
                            await Navigation.PushAsync(item);

                            (sender as SfListView).SelectedItem = null;
                        }
                    };
                }
            }
            // The create button needs a resolved create page, the create-<acl> permission and
            // EnableCreate.
            if(CreateScreenType != null && App.Gate.Allows("create-" + acl) && EnableCreate)
            {
                ToolbarItems.Add(new ToolbarItem(FontAwesome.Plus, "", ShowCreatePage));
            }
            Content = refresh;
        }

        /// <summary>
        /// Handles both the pull gesture and every appearance after the first.
        /// </summary>
        void Refresh_Refreshing(object sender, EventArgs e)
        {
            if(ViewModel != null)
            {
                ViewModel.RefreshObjects.Execute(null);
            }
        }

        protected virtual async void ShowCreatePage()
        {
            // CreateScreenType must derive from Create and take the object type string.
            Create p = (Create)Activator.CreateInstance(CreateScreenType, new object[] { ViewModel.ObjectType });

            // Both parent keys must be present. parent_id must parse as an int or int.Parse
            // throws; for example "42" gives ParentID 42.
            if (ViewModel.Arguments.ContainsKey("parent_id") && ViewModel.Arguments.ContainsKey("parent_type"))
            {
                p.ParentID = int.Parse(ViewModel.Arguments["parent_id"]);
                p.ParentType = ViewModel.Arguments["parent_type"];
            }
            await Navigation.PushAsync(p);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstLoad)
            {
                // A list page that built its UI in its constructor keeps it (and the handlers it
                // attached to its view model).
                if (ViewModel == null)
                    SetupUI();
                LoadInitialData();
                firstLoad = false;
            }
            else
            {
                // Later appearances, such as returning from a view or create page, refresh the
                // list.
                Refresh_Refreshing(this, new EventArgs());
            }
        }
    }
}
