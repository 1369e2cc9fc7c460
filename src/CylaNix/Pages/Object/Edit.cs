/*
 * Hosts a page that edits an existing object identified by type and id. The constructor builds the
 * view model for that type, sets its colors, ids and model type, and shows a loading indicator.
 * Load runs on the first Appearing, and FinishedLoading renders the form in edit mode. A
 * confirmed, validated save shows a saving indicator and calls Save on the object. The object's
 * Saved event then raises ObjectSaved, carrying the object in ObjectSavedEventArgs, and pops the
 * page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Pages.Object
{

    public class Edit : ContentPage, Interfaces.Pages.Objects.IEdit
    {

        protected ViewModels.Object.Edit ViewModel;

        /// <summary>
        /// HiddenFields hands out this same list instance, so names a caller adds go into the
        /// page's own list.
        /// </summary>
        protected List<string> hiddenFields = new List<string>();

        public List<string> HiddenFields
        {
            get { return hiddenFields; }
            set { hiddenFields = value; }
        }

        public CylaNix.Models.Objects.Model Model { get { return ViewModel.Object; } }

        /// <summary>
        /// SetupPage replaces this with the type registered for object_type and "edit".
        /// </summary>
        protected Type ViewModelType = typeof(ViewModels.Object.Edit);
        protected string object_type;

        /// <summary>
        /// Makes Load run only on the first Appearing, not when the page shows again after a pushed
        /// page is popped.
        /// </summary>
        protected bool firstLoad = true;

        public event EventHandler ObjectSaved;

        public Edit(string object_type, int object_id)
        {
            this.object_type = object_type;

            SetupUI();

            // Colors are set after SetupUI has created the view model and before SetLoadingContent
            // reads them.
            ViewModel.PrimaryColor = Xamarin.Forms.Color.FromHex(App.Settings.PrimaryColor);
            ViewModel.SecondaryColor = Xamarin.Forms.Color.FromHex(App.Settings.SecondaryColor);

            ViewModel.ObjectType = object_type;
            ViewModel.ObjectID = object_id;

            // ObjectType, ObjectID and ModelType are all in place before the first Appearing calls
            // Load.
            ViewModel.ModelType = App.Runtime.Objects.GetType(object_type);
            SetLoadingContent();
        }

        public Edit(Models.Objects.Model obj) : this(obj.GetObjectType(), obj.id)
        {

        }

        protected virtual void SetupPage()
        {
            // Virtual and called from the constructor through SetupUI, so an override runs before
            // any derived constructor body.
            ViewModelType = App.Runtime.Objects.GetViewModel(object_type, "edit");
        }
        
        protected void SetupUI()
        {
            SetupPage();

            // Uses the parameterless constructor, unlike the create page; the resolved type must
            // derive from ViewModels.Object.Edit, or the cast throws.
            ViewModel = (ViewModels.Object.Edit)Activator.CreateInstance(ViewModelType);

            BindingContext = ViewModel;

            // Only the title is bound here; IsBusy is not bound on this page.
            SetBinding(Xamarin.Forms.Page.TitleProperty, new Xamarin.Forms.Binding("Title"));

            ViewModel.ErrorLoading += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error: " + e.Code, e.Message, "Ok"));
            };

            ViewModel.FinishedLoading += (s, e) =>
            {
                SetupForm();
            };

            Appearing += View_Appearing;
        }

        void View_Appearing(object sender, EventArgs e)
        {

            if (ViewModel != null)
                if (firstLoad)
                {
                    ViewModel.Load();
                    firstLoad = false;
                }

        }

        protected void SetupForm()
        {

            // With no form, the loading indicator stays on screen.
            if (ViewModel.Form != null)
            {
                ToolbarItems.Add(new ToolbarItem(FontAwesome.Check, "", async () => {
                    if (await DisplayAlert("Save", "Save Changes?", "Yes", "No"))
                    {
                        // The Saved handler is removed before it is attached, so after Save the
                        // page pops once however many saves were confirmed.
                        ViewModel.Object.Saved -= Object_Saved;
                        ViewModel.Object.Saved += Object_Saved;

                        // The saving indicator appears only for a valid form; if validation fails,
                        // the form stays on screen and nothing is saved.
                        if (ViewModel.Form.Validate())
                        {
                            SetSavingContent();
                            ViewModel.Object.Save();
                        }
                        else
                        {
                            await DisplayAlert("Error", "Form Validation Failed.", "Ok");
                        }
                    }
                    else
                    {
                        // Answering No discards the edits by leaving the page.
                        await Navigation.PopAsync(true);
                    }
                }));

                BackgroundColor = ViewModel.BackgroundColor;
                ViewModel.Form.IsEditing = true;
                ViewModel.Form.OpenPage += Form_OpenPage;
                Content = ViewModel.Form.Render(ViewModel.Object);
            }
        }

        protected void SetLoadingContent()
        {
            var layout = new StackLayout() { BackgroundColor = ViewModel.BackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand };

            var indicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator();
            indicator.BackgroundColor = ViewModel.BackgroundColor;
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.TextColor = ViewModel.PrimaryColor;
            indicator.AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Gear;
            indicator.Title = "Loading...";
            indicator.TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Bottom;
            layout.Children.Add(indicator);

            Content = layout;

        }

        void SetSavingContent()
        {

            var layout = new StackLayout() { BackgroundColor = ViewModel.BackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand };

            var indicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator();
            indicator.BackgroundColor = ViewModel.BackgroundColor;
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.TextColor = ViewModel.PrimaryColor;
            indicator.AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Gear;
            indicator.Title = "Saving...";
            indicator.TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Bottom;
            layout.Children.Add(indicator);

            Content = layout;

        }

        void Object_Saved(object sender, EventArgs e)
        {
            // ObjectSaved handlers run first, while the page is still on the stack; the pop is
            // queued on the main thread afterwards.
            OnObjectSaved();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PopAsync(true);
            });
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
            // When nothing is subscribed, no args object is built.
            if(ObjectSaved != null)
            {
                var args = new ObjectSavedEventArgs() { Object = this.ViewModel.Object };
                // The event is declared as EventHandler, so handlers must cast e to
                // ObjectSavedEventArgs to reach the object.
                ObjectSaved(this, args);
            }
        }
    }

    /// <summary>
    /// Passed to ObjectSaved handlers; Object is the view model's object at the moment Saved fired.
    /// </summary>
    public class ObjectSavedEventArgs : EventArgs
    {
        public Models.Objects.Model Object { get; set; }
    }
}
