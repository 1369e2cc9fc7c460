/*
 * Lets the user pick one object to attach to a parent. A type picker lists the types enabled for
 * object_type, and choosing one rebuilds the list view model for that type through SetupViewModel.
 * The search bar runs the view model's search command, and tapping a row fetches that object into
 * SelectedObject and pops the page. ParentType holds the slug of the type currently chosen and
 * ParentID the id of the chosen object. The create toolbar item opens a Create page for that type,
 * and the saved object then replaces the list contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CylaNix.Models.Objects;
using CylaNix.ViewModels.Object;
using ZXing.Net.Mobile.Forms;
using Plugin.Share;

namespace CylaNix.Pages.Object
{
    public class Search : ContentPage
    {
        /// <summary>
        /// Built once in SetupUI; EnableCreate adds and removes this same instance, so its Contains
        /// checks look for exactly this item.
        /// </summary>
        protected ToolbarItem createToolbarItem;
        /// <summary>
        /// Stays null until a type is known, either from the constructor's parent type or from a
        /// picker choice, so the handlers below check it before use.
        /// </summary>
        protected CylaNix.ViewModels.Object.List ViewModel;

        protected String object_type;

        /// <summary>
        /// Shows or hides the picker and its "Attach To:" label together; the getter reports only
        /// the picker's visibility.
        /// </summary>
        public bool DisplayTypeSelector
        {
            get { return TypePicker.IsVisible; }
            set
            {
                TypePicker.IsVisible = value;
                attachToLabel.IsVisible = value;
            }
        }

        /// <summary>
        /// ParentType is the slug of the type currently selected in the picker, not of the page's
        /// own object_type; ParentID is the id of the preselected or last tapped object.
        /// </summary>
        public string ParentType;
        public int ParentID;

        /// <summary>
        /// Set only when a tapped row has a positive id and fetching it returns non-null; otherwise
        /// it keeps its earlier value.
        /// </summary>
        public Models.Objects.Model SelectedObject;

        private Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh refresh;

        SearchBar SearchObjects = new SearchBar() { Placeholder = "Search" };
        /// <summary>
        /// Loading further pages goes through LoadMoreCommand, which SetupViewModel points at the
        /// view model's LoadMoreObjects.
        /// </summary>
        Syncfusion.ListView.XForms.SfListView ObjectList = new Syncfusion.ListView.XForms.SfListView()
        {
            AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
            SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
            LoadMoreOption = Syncfusion.ListView.XForms.LoadMoreOption.Manual,
            IsStickyHeader = true,
        };

        Label attachToLabel = new Label()
        {
            Text = "Attach To:",
            TextColor = Color.FromHex(CylaNix.App.Settings.PrimaryColor),
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
        };
        Picker TypePicker = new Picker();

        /// <summary>
        /// Defaults to true, so SetupUI adds the create item while the page is being constructed.
        /// </summary>
        private bool enableCreate = true;
        public bool EnableCreate
        {
            get
            {
                return enableCreate;
            }
            set
            {
                // The toolbar change runs on the main thread; setting the same value twice does
                // nothing more, because of the Contains checks.
                enableCreate = value;
                Device.BeginInvokeOnMainThread(() =>
                {

                    if (enableCreate == true)
                    {
                        if (!ToolbarItems.Contains(createToolbarItem))
                        {
                            ToolbarItems.Add(createToolbarItem);
                        }
                    }

                    if (enableCreate == false)
                    {
                        if (ToolbarItems.Contains(createToolbarItem))
                        {
                            ToolbarItems.Remove(createToolbarItem);
                        }
                    }
                });
            }
        }


        /// <summary>
        /// Placeholders; SetupViewModel replaces both with the types the object registry returns
        /// for the chosen slug.
        /// </summary>
        protected Type ViewModelType = typeof(CylaNix.ViewModels.Object.List);
        public Type CreateScreenType = typeof(Create);
        public string ObjectType { 
            get { return object_type;  } 
            set { object_type = value;  } 
        }

        /// <summary>
        /// The fields are assigned before SetupUI because it reads ParentType to preselect the
        /// picker and build the view model, and reads ParentID to preload the current choice.
        /// </summary>
        public Search(string objectType, string parent_type, int parent_id)
        {
            this.ParentType = parent_type;
            this.ParentID = parent_id;
            this.object_type = objectType;
            SetupUI();
        }

        /// <summary>
        /// Activator passes objectType as the only constructor argument, so the registered list
        /// view model type needs a constructor taking one string. Each call builds a fresh view
        /// model and rebinds the list, search bar and binding context to it. The title becomes
        /// "Select &lt;name&gt;" only when the slug is registered; otherwise it stays "Select".
        /// </summary>
        protected void SetupViewModel(string objectType)
        {
            ViewModelType = CylaNix.App.Runtime.Objects.GetViewModel(objectType, "list");
            CreateScreenType = CylaNix.App.Runtime.Objects.GetPage(objectType, "create");

            ViewModel = (CylaNix.ViewModels.Object.List)Activator.CreateInstance(ViewModelType, objectType);

            if (CylaNix.App.Runtime.Objects.GetRegistered(true).Exists(x => x.Slug == objectType))
            {
                RegisteredObject type = CylaNix.App.Runtime.Objects.GetRegistered(true).First(x => x.Slug == objectType);
                this.Title = "Select " + type.GetName(false, true);
            }


            BindingContext = ViewModel;

            ViewModel.ErrorLoading += (object sender, Network.HTTPErrorEventArgs e) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };

            SearchObjects.SearchCommand = ViewModel.DoSearchCommand;

            if (ObjectList != null)
            {

                ObjectList.ItemsSource = ViewModel.Objects;
                // Rows are built by the view model's ListViewItem factory, so each type can lay
                // out its own rows.
                ObjectList.ItemTemplate = new DataTemplate(ViewModel.ListViewItem);
                ObjectList.LoadMoreCommand = ViewModel.LoadMoreObjects;

                
            }

        }
        /// <summary>
        /// Order matters: the picker is filled before its SelectedIndexChanged handler is attached,
        /// the header and refresh wrapper are built, and only then is the view model created and
        /// the current choice preloaded.
        /// </summary>
        protected void SetupUI()
        {
            createToolbarItem = new ToolbarItem(FontAwesome.Plus, "", ShowCreatePage);

            SetBinding(IsBusyProperty, new Binding("IsLoading"));
            Title = "Select";

            // Each enabled type shows as its first name entry. A match with ParentType sets
            // SelectedIndex before the change handler exists, so no handler fires here; the view
            // model for that type is created further down.
            foreach (string type in CylaNix.App.Runtime.Objects.GetEnabledFor(object_type))
            {
                Models.Objects.RegisteredObject obj = CylaNix.App.Runtime.Objects.GetRegisteredObject(type);

                if (obj != null)
                {
                    TypePicker.Items.Add(obj.Name[0]);

                    if (obj.Slug == ParentType)
                    {
                        TypePicker.SelectedIndex = TypePicker.Items.Count - 1;
                    }
                }
            }

            TypePicker.SelectedIndexChanged += new EventHandler((sender, e) => {
                if (TypePicker.SelectedIndex >= 0)
                {
                    // The picker text is mapped back to a registered object by comparing Name[0],
                    // so when two types share that name the first one wins. First runs only after
                    // Exists succeeds, so it has a match.
                    if (CylaNix.App.Runtime.Objects.GetRegistered(true).Exists(x => x.Name[0] == TypePicker.Items[TypePicker.SelectedIndex]))
                    {
                        RegisteredObject regObj = CylaNix.App.Runtime.Objects.GetRegistered(true).First(x => x.Name[0] == TypePicker.Items[TypePicker.SelectedIndex]);

                        if (regObj != null)
                        {
                            ParentType = regObj.Slug;
                            SetupViewModel(ParentType);

                            // A new type empties the list; IsRefreshing is toggled around the
                            // clear, and the pull-to-refresh control binds to it.
                            ViewModel.IsRefreshing = true;
                            ViewModel.Objects.Clear();
                            ViewModel.IsRefreshing = false;

                        }
                    }
                }
            });

            // The search command receives the SearchBar itself as its parameter.
            SearchObjects.SearchCommandParameter = SearchObjects;
            SearchObjects.TextChanged += new EventHandler<TextChangedEventArgs>((s, e) =>
            {
                // Only an emptied box does anything here: it resets SearchText and clears the
                // list. Typed text is not searched until the search command fires.
                if (String.IsNullOrEmpty(e.NewTextValue))
                {
                    if (ViewModel != null)
                    {
                        ViewModel.SearchText = "";
                        ViewModel.IsRefreshing = true;
                        ViewModel.Objects.Clear();
                        ViewModel.IsRefreshing = false;
                    }
                }
            });

            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    SearchObjects.HeightRequest = 35;
                    break;
            }
            
            // The header holds the label, picker and search bar. The template returns these same
            // control instances, and IsStickyHeader keeps them at the top while scrolling.
            ObjectList.HeaderTemplate = new DataTemplate(() =>
            {
                StackLayout searchLayout = new StackLayout();
                searchLayout.Padding = new Thickness(0, 0, 0, 0);
                searchLayout.Children.Add(attachToLabel);
                searchLayout.Children.Add(TypePicker);
                searchLayout.Children.Add(SearchObjects);

                return searchLayout;
            });
            ObjectList.SetBinding(Syncfusion.ListView.XForms.SfListView.IsBusyProperty, new Binding("IsLoading"));

            refresh = new Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh()
            {
                PullingThreshold = 120,
                RefreshContentWidth = 40,
                RefreshContentHeight = 40,
                RefreshContentThreshold = 40,
                IsRefreshing = false,
                TransitionMode = Syncfusion.SfPullToRefresh.XForms.TransitionType.Push,
                PullableContent = ObjectList
            };

            // The refresh spinner follows the view model's IsRefreshing, which resolves through
            // the page's BindingContext.
            refresh.SetBinding(Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing"));

            refresh.Refreshing += Refresh_Refreshing;

            ObjectList.ItemTapped += async (object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e) =>
            {
                if (e.ItemData != null)
                {
                    // ParentID is overwritten with the tapped id even when the fetch below returns
                    // null.
                    ParentID = (e.ItemData as Models.Objects.Model).id;

                    if (ParentID > 0 && !String.IsNullOrEmpty(ParentType))
                    {
                        Models.Objects.Model obj = await App.Runtime.Objects.GetInstance(ParentType, ParentID);
                        if (obj != null)
                        {
                            SelectedObject = obj;
                        }
                    }

                    // The page is popped whether or not an object was fetched; an
                    // ArgumentOutOfRangeException from PopAsync is caught and ignored.
                    try
                    {
                        await Navigation.PopAsync(true);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                }
            };

            
            if (!String.IsNullOrEmpty(ParentType))
            {
                SetupViewModel(ParentType);
            }



            // When the page opens with an existing parent, that object is fetched and shown as the
            // only list entry, so the current choice is visible right away.
            if (ParentID > 0 && !String.IsNullOrEmpty(ParentType))
            {
                Models.Objects.Model obj = Task.Run(async () => await App.Runtime.Objects.GetInstance(ParentType, ParentID)).Result;

                if (obj != null)
                {
                    if (ViewModel != null)
                    {
                        ViewModel.IsRefreshing = true;
                        ViewModel.Objects.Add(obj);
                        ViewModel.IsRefreshing = false;
                    }
                }
            }

            if (enableCreate == true)
            {
                ToolbarItems.Add(createToolbarItem);
            }

            Content = refresh;
        }
        /// <summary>
        /// Needs a chosen type first. The Create page is built by Activator with the type slug.
        /// Once it is saved, the object is fetched again by its type and id, and on the main thread
        /// it replaces the whole list. SelectedObject is not set here, so the user still taps the
        /// new row to choose it.
        /// </summary>
        protected virtual async void ShowCreatePage()
        {
            if (!String.IsNullOrEmpty(ParentType))
            {
                Create page = (Create)Activator.CreateInstance(CreateScreenType, ParentType);
                page.ObjectSaved += (s, e) =>
                {
                    Models.Objects.Model obj = Task.Run(async () => await App.Runtime.Objects.GetInstance(page.Model.GetObjectType(), page.Model.id)).Result;

                    if (obj != null)
                    {
                        if (ViewModel != null)
                        {

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ViewModel.IsRefreshing = true;
                                this.ViewModel.Objects.Clear();
                                this.ViewModel.Objects.Add(obj);
                                ViewModel.IsRefreshing = false;
                            });
                        }
                    }
                };

                await Navigation.PushAsync(page);
            }
            else
            {
                await DisplayAlert("Error", "Select object type first.", "Ok");
            }
        }

        /// <summary>
        /// Pull-to-refresh runs the view model's RefreshObjects with a null parameter; it does
        /// nothing before a view model exists.
        /// </summary>
        private void Refresh_Refreshing(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.RefreshObjects.Execute(null);
            }
        }

    }
}
