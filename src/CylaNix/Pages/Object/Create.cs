/*
 * Hosts a page that creates an object of a given type. The constructor picks a view model type for
 * that object type, builds the view model, binds the page title and busy state to it and shows a
 * loading indicator. The first time the page appears, the parent id and type and any preset model
 * are pushed into the view model, and Load starts. When the view model raises FinishedLoading, the
 * form replaces the indicator. A confirmed, validated save calls Save on the object, and its Saved
 * event raises ObjectSaved and pops the page.
 */
using System;
using CylaNix.Models;
using CylaNix.ViewModels.Object;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace CylaNix.Pages.Object
{
    public class Create : ContentPage, Interfaces.Pages.Objects.ICreate
    {
        /// <summary>
        /// The setter only stores the value, and it reaches the view model on the first Appearing.
        /// Until then, reading Model returns the view model's own object, not the one just set.
        /// </summary>
        public CylaNix.Models.Objects.Model Model { get { return ViewModel.Object; } set { initialModel = value; } }

        /// <summary>
        /// ParentID and ParentType are copied into the view model once, on first appearance, so
        /// they must be set before the page is shown; later changes are not passed on.
        /// </summary>
        public int ParentID { get; set; }
        public string ParentType { get; set; }

        protected ViewModels.Object.Create ViewModel;

        /// <summary>
        /// The base SetupPage always replaces this value, so it is kept only if an override of
        /// SetupPage leaves it unset.
        /// </summary>
        protected Type ViewModelType = typeof(ViewModels.Object.Create);
        protected string object_type;

        protected Models.Objects.Model initialModel = null;
        /// <summary>
        /// Makes Appearing run Load once, not again each time the page shows after a pushed page is
        /// popped.
        /// </summary>
        protected bool firstLoad = true;

        /// <summary>
        /// Cleared after the save button is added, so a later FinishedLoading does not add a second
        /// one.
        /// </summary>
        protected bool createToolbarItems = true;

        public event EventHandler ObjectSaved;

        public Create(string object_type)
        {
            this.object_type = object_type;

            // SetupUI must run first, because the loading content reads its colors from the view
            // model that SetupUI creates.
            SetupUI();
            SetLoadingContent();

            Appearing += Create_Appearing;
        }

        public Create(CylaNix.Models.Objects.Model obj) : this(obj.GetObjectType())
        {
            // Set after the chained constructor has run, which is early enough because it is read
            // only in the first Appearing.
            this.initialModel = obj;
        }

        void Create_Appearing(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                if (firstLoad)
                {
                    ViewModel.ParentId = ParentID;
                    ViewModel.ParentType = ParentType;

                    // A preset model replaces the view model's object before Load is called, so it
                    // is in place when loading starts.
                    if (initialModel != null)
                        ViewModel.Object = initialModel;

                    ViewModel.Load();

                    firstLoad = false;
                }
            }
        }

        protected virtual void SetupPage()
        {
            // Virtual and called from the constructor through SetupUI, so an override runs before
            // any derived constructor body and can rely only on field initializers and
            // object_type.
            ViewModelType = App.Runtime.Objects.GetViewModel(object_type, "create");
        }

        protected void SetupUI()
        {
            SetupPage();


            // The resolved type must derive from ViewModels.Object.Create and have a constructor
            // taking the object type string, or this line throws.
            ViewModel = (ViewModels.Object.Create)Activator.CreateInstance(ViewModelType, object_type);
            ViewModel.PrimaryColor = Xamarin.Forms.Color.FromHex(App.Settings.PrimaryColor);
            ViewModel.SecondaryColor = Xamarin.Forms.Color.FromHex(App.Settings.SecondaryColor);
            BindingContext = ViewModel;

            SetBinding(Xamarin.Forms.Page.TitleProperty, new Xamarin.Forms.Binding("Title"));
            SetBinding(Xamarin.Forms.Page.IsBusyProperty, new Xamarin.Forms.Binding("IsLoading"));

            ViewModel.ErrorLoading += (sender, e) =>
            {
                // Queued on the main thread so the alert shows there, whichever thread raised
                // ErrorLoading.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error: " + e.Code, e.Message, "Ok"));
            };

            ViewModel.FinishedLoading += (s, e) =>
            {
                SetupForm();
            };
        }

        protected void SetLoadingContent()
        {
            var layout = new StackLayout() { BackgroundColor = ViewModel.BackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand };

            var indicator = new SfBusyIndicator();
            indicator.BackgroundColor = ViewModel.BackgroundColor;
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.TextColor = ViewModel.PrimaryColor;
            indicator.AnimationType = AnimationTypes.Gear;
            indicator.Title = "Loading...";
            indicator.TitlePlacement = TitlePlacement.Bottom;
            layout.Children.Add(indicator);

            Content = layout;
        }

        void SetSavingContent()
        {
            var layout = new StackLayout() { BackgroundColor = ViewModel.BackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand };

            var indicator = new SfBusyIndicator();
            indicator.BackgroundColor = ViewModel.BackgroundColor;
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.TextColor = ViewModel.PrimaryColor;
            indicator.AnimationType = AnimationTypes.Gear;
            indicator.Title = "Saving...";
            indicator.TitlePlacement = TitlePlacement.Bottom;
            layout.Children.Add(indicator);

            Content = layout;
        }

        protected virtual void SetupForm()
        {
            // With no form, the loading indicator stays on screen.
            if (ViewModel.Form != null)
            {
                if (createToolbarItems)
                {
                    // The Saved handler is removed before it is attached, so however many saves
                    // are confirmed, one handler raises ObjectSaved and pops the page.
                    ToolbarItems.Add(new ToolbarItem(FontAwesome.Check, "", async () =>
                    {
                        // Answering No leaves without saving by popping the page. If validation
                        // fails, nothing is saved and the form stays.
                        if (await DisplayAlert("Save", "Save Changes?", "Yes", "No"))
                        {
                            ViewModel.Object.Saved -= Object_Saved;
                            ViewModel.Object.Saved += Object_Saved;

                            if (ViewModel.Form.Validate())
                            {
                                ViewModel.Object.Save();
                            }
                            else
                            {
                                await DisplayAlert("Error", "Form Validation Failed.", "Ok");
                            }
                        }
                        else { await Navigation.PopAsync(true); }
                    }));

                    createToolbarItems = false;
                }

                BackgroundColor = ViewModel.BackgroundColor;
                ViewModel.Form.IsEditing = true;
                ViewModel.Form.OpenPage += Form_OpenPage;
                // Rendering the form in editing mode replaces the loading indicator as the page
                // content.
                Content = ViewModel.Form.Render(ViewModel.Object);
            }
        }

        void Object_Saved(object sender, EventArgs e)
        {
            OnObjectSaved();
        }

        async void Form_OpenPage(object sender, EventArgs e)
        {
            // Expects OpenPageArgs; any other args make `as` return null, and this line then
            // throws.
            var page = (e as Views.OpenPageArgs).Page;
            if ((e as Views.OpenPageArgs).AsModal)
                await Navigation.PushModalAsync(page, true);
            else
                await Navigation.PushAsync(page, true);
        }

        protected void OnObjectSaved()
        {
            // Handlers run synchronously here, before the queued pop removes the page from the
            // stack.
            ObjectSaved?.Invoke(this, new EventArgs());

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync(true);
            });
        }
    }
}
