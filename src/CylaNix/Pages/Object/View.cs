/*
 * Shows one object read-only. The constructor resolves the view model and edit page types through
 * SetupPage, creates and configures the view model, and shows a busy indicator. The first
 * Appearing starts ViewModel.Load. FinishedLoading then calls SetupForm, which adds the edit,
 * history and delete toolbar items, gated by acl permissions, and swaps in the rendered form. When
 * the object raises Deleted, the page pops itself.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CylaNix.Models.Objects;
using CylaNix.ViewModels.Object;
using Syncfusion.SfBusyIndicator.XForms;

namespace CylaNix.Pages.Object
{
    public class View : ContentPage, CylaNix.Interfaces.Pages.Objects.IView
    {
        protected Type EditScreenType = typeof(Edit);
       
        /// <summary>
        /// Permission suffix; Gate.Allows is checked with "edit-" and "delete-" prefixed to it.
        /// </summary>
        protected string acl;
        protected String object_type;

        protected Type ViewModelType = typeof(CylaNix.ViewModels.Object.View);
        protected CylaNix.ViewModels.Object.View ViewModel;

        /// <summary>
        /// Appearing fires again each time the page returns to the top of the stack, for example
        /// after Edit or ChangeLog is popped; this flag limits Load to the first time.
        /// </summary>
        protected bool firstLoad = true;

        /// <summary>
        /// Handed to the Edit page so it hides the same fields.
        /// </summary>
        protected List<String> hiddenFields = new List<String>();

        public List<String> HiddenFields
        {
            get
            {
                return hiddenFields;
            }
            set
            {
                hiddenFields = value;
            }
        }

        /// <summary>
        /// Reads through ViewModel, which is still null when the parameterless constructor was
        /// used.
        /// </summary>
        public Model Model {
            get
            {
                return ViewModel.Object;
            }
        }

        /// <summary>
        /// Skips SetupUI, so ViewModel, bindings and the Appearing handler are left unset.
        /// </summary>
        public View()
        {
        }

        /// <summary>
        /// SetupUI must run first because it creates ViewModel. SetLoadingContent comes last
        /// because it reads the colors assigned just before it.
        /// </summary>
        public View(String object_type, int object_id)
        {
            this.object_type = object_type;
            SetupUI();



            ViewModel.PrimaryColor = Color.FromHex(App.Settings.PrimaryColor);
            ViewModel.SecondaryColor = Color.FromHex(App.Settings.SecondaryColor);
            ViewModel.ObjectType = object_type;
            ViewModel.ObjectID = object_id;
            ViewModel.ModelType = App.Runtime.Objects.GetType(object_type);


            SetLoadingContent();

        }

        /// <summary>
        /// Only the type and id of obj are used; the page loads the object again through its view
        /// model.
        /// </summary>
        public View(Model obj) : this(obj.GetObjectType(), obj.id)
        {

        }

        /// <summary>
        /// The view model type is created with no arguments, so it needs a parameterless
        /// constructor. SetupUI calls this before creating the view model, so an override can
        /// change both types first.
        /// </summary>
        protected virtual void SetupPage()
        {
            ViewModelType = CylaNix.App.Runtime.Objects.GetViewModel(object_type, "view");
            EditScreenType = CylaNix.App.Runtime.Objects.GetPage(object_type, "edit");

            if (String.IsNullOrEmpty(acl))
            {
                if (!String.IsNullOrEmpty(CylaNix.App.Runtime.Objects.GetRegisteredObject(object_type).acl))
                {
                    acl = CylaNix.App.Runtime.Objects.GetRegisteredObject(object_type).acl;
                }
                else
                {
                    acl = CylaNix.App.Runtime.Objects.GetName(object_type, true, true).ToLower();
                }
            }
        }

        protected void SetupUI()
        {
            SetupPage();

            ViewModel = (CylaNix.ViewModels.Object.View)Activator.CreateInstance(ViewModelType);

            BindingContext = ViewModel;

            SetBinding(TitleProperty, new Binding("Title"));

            ViewModel.ErrorLoading += (object sender, Network.HTTPErrorEventArgs e) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };

            // The form can only be rendered once the object data has arrived, so it is built here
            // rather than in the constructor.
            ViewModel.FinishedLoading += (s, e) =>
            {
                SetupForm();
            };

            Appearing += View_Appearing;
        }

        private void View_Appearing(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                if (firstLoad == true)
                {
                    ViewModel.Load();
                    firstLoad = false;
                }
            }
        }

        protected virtual void SetLoadingContent()
        {
            StackLayout layout = new StackLayout()
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            SfBusyIndicator busyIndicator = new SfBusyIndicator()
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ViewModel.PrimaryColor,
                AnimationType = AnimationTypes.Gear,
                Title = "Loading...",
                TitlePlacement = TitlePlacement.Bottom,
            };

            layout.Children.Add(busyIndicator);

            
            this.Content = layout;

        }

        /// <summary>
        /// Every toolbar item and the content swap require a form. Edit also needs an edit page
        /// type and edit permission; history is always added; delete needs delete permission. The
        /// Add order gives toolbar order: edit, history, trash.
        /// </summary>
        protected virtual void SetupForm()
        {
            if (ViewModel.Form != null)
            {
                if (EditScreenType != null)
                {
                    if (CylaNix.App.Gate.Allows("edit-" + acl))
                    {
                        this.ToolbarItems.Add(new ToolbarItem(FontAwesome.Pencil, "", async () =>
                        {
                            Edit page = (Edit)Activator.CreateInstance(EditScreenType, ViewModel.Object);
                            page.HiddenFields = hiddenFields;
                            page.ObjectSaved += (object o, EventArgs e) =>
                            {
                                ObjectSavedEventArgs sEvent = e as ObjectSavedEventArgs;
                                // Clone is called on the saved object with the displayed object as
                                // its argument, so this page keeps rendering the same instance.
                                sEvent.Object.Clone(ViewModel.Object);
                            };
                            await Navigation.PushAsync(page, true);


                        }));
                    }
                }
            }

            if (ViewModel.Form != null)
            {
                this.ToolbarItems.Add(new ToolbarItem(FontAwesome.History, "", async () =>
                {
                    ChangeLog log = new ChangeLog(ViewModel.Object.GetObjectType(), ViewModel.Object.id);
                    await Navigation.PushAsync(log, true);


                }));
            }

            if (ViewModel.Form != null)
            {
                if (CylaNix.App.Gate.Allows("delete-" + acl))
                {


                    this.ToolbarItems.Add(new ToolbarItem(FontAwesome.Trash, "", async () =>
                    {
                        // Deletion only runs after "Yes"; the Deleted handler attached below then
                        // pops this page.
                        if (await DisplayAlert("Delete", "Delete " + ViewModel.Object.title + "?", "Yes", "No"))
                        {
                            ViewModel.Object.Delete();
                        }

                    }) { IsDestructive = true });
                }
            }

             


            if (ViewModel.Form != null)
            {
                this.BackgroundColor = ViewModel.BackgroundColor;

                ViewModel.Form.IsEditing = false;

                // Pages the form asks to open are pushed by Form_OpenPage, modally or not.
                ViewModel.Form.OpenPage += Form_OpenPage;

                this.Content = ViewModel.Form.Render(ViewModel.Object);

            }
            // Pops on the main thread, since the Deleted event may be raised off it.
            ViewModel.Object.Deleted += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Navigation.PopAsync();
                });
            };
        }

        /// <summary>
        /// OpenPageArgs carries the page and whether to show it modally; other navigation goes onto
        /// this page's stack.
        /// </summary>
        private async void Form_OpenPage(object sender, EventArgs e)
        {
            var page = (e as Views.OpenPageArgs).Page;

            if ((e as Views.OpenPageArgs).AsModal)
            {
                await Navigation.PushModalAsync(page, true);
            }
            else
            {
                await Navigation.PushAsync(page, true);
            }
        }

    }
}
