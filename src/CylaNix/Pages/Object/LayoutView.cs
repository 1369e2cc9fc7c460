/*
 * Shows one object's layout page. The constructor picks a view model type, binds it and shows a
 * busy indicator; the type is a module-specific LayoutView when one resolves, and the generic one
 * otherwise. On first appearance the view model loads. When loading finishes, SetupLayout renders
 * the layout and the layout is then told it is appearing. The layout's requests to open pages,
 * show alerts and ask for confirmation are handled on the main thread, and deleting the object
 * pops this page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using CylaNix.Models.Objects;
using CylaNix.ViewModels.Object;
using CylaNix.Models.InterfaceBuilder.Widgets;
using Syncfusion.SfBusyIndicator.XForms;
using CylaNix.Network;
using CylaNix.Views;

namespace CylaNix.Pages.Object
{
    public class LayoutView : ContentPage, CylaNix.Interfaces.Pages.Objects.ILayoutView
    {
        protected ViewModels.Object.LayoutView ViewModel;
        protected string acl;
        protected string object_type;
        public Models.Objects.Model Model { get { return ViewModel.Object; } }

        protected Type ViewModelType = typeof(ViewModels.Object.LayoutView);

        /// <summary>
        /// Cleared after the first Appearing, so Load runs only once per page instance.
        /// </summary>
        protected bool firstLoad = true;

        public LayoutView(string object_type, int object_id)
        {
            // Must be set before SetupUI, because SetupPage reads it to resolve the view model
            // type and acl; the view model properties below exist only after SetupUI has created
            // it.
            this.object_type = object_type;
            SetupUI();

            ViewModel.PrimaryColor = Color.FromHex(App.Settings.PrimaryColor);
            ViewModel.SecondaryColor = Color.FromHex(App.Settings.SecondaryColor);
            ViewModel.ObjectType = object_type;
            ViewModel.ObjectID = object_id;
            ViewModel.ModelType = App.Runtime.Objects.GetType(object_type);

            SetLoadingContent();
        }

        public LayoutView(Models.Objects.Model obj) : this(obj.GetObjectType(), obj.id)
        {

        }

        protected virtual void SetupPage()
        {
            // Spaces are stripped so the name forms a namespace segment; for example "Work Order"
            // gives CylaNix.Modules.WorkOrder.ViewModels.LayoutView. Type.GetType without an
            // assembly name searches only the calling assembly and the core library, and a null
            // result keeps the default type.
            string obj_type = App.Runtime.Objects.GetName(object_type, false, true).Replace(" ", "");
            Type vm_type = Type.GetType("CylaNix.Modules." + obj_type + ".ViewModels.LayoutView");
            if (vm_type != null)
            {
                ViewModelType = vm_type;
            }
            // An acl that is already set is kept; otherwise the registered object's acl is used,
            // and failing that the lowercased name from GetName.
            if (string.IsNullOrEmpty(acl))
            {
                if (!string.IsNullOrEmpty(App.Runtime.Objects.GetRegisteredObject(object_type).acl))
                {
                    acl = App.Runtime.Objects.GetRegisteredObject(object_type).acl;
                } else
                {
                    acl = App.Runtime.Objects.GetName(object_type, true, true).ToLower();
                }
            }
        }

        protected void SetupUI()
        {
            SetupPage();

            // The chosen type needs a public parameterless constructor and must derive from the
            // generic LayoutView view model, or the cast throws.
            ViewModel = (ViewModels.Object.LayoutView)Activator.CreateInstance(ViewModelType);
            BindingContext = ViewModel;

            SetBinding(TitleProperty, new Binding("Title"));
            ViewModel.ErrorLoading += (sender, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };
            // This handler is subscribed before View_Appearing adds its own, so when loading
            // finishes SetupLayout renders the layout before IsAppearing is called on it.
            ViewModel.FinishedLoading += (s, e) => {
                SetupLayout();
            };

            // Both handlers run on every Appearing, in this order; Layout_Appearing does nothing
            // while no layout exists.
            this.Appearing += Layout_Appearing;
            this.Appearing += View_Appearing;
            this.Disappearing += Layout_Disappearing;
        }

        void Layout_Disappearing(object sender, EventArgs e)
        {
            if (ViewModel != null && ViewModel.Layout != null)
            {
                ViewModel.Layout.IsDisappearing();
            }
        }

        void View_Appearing(object sender, EventArgs e)
        {
            if (ViewModel != null && firstLoad)
            {
                // Once loading finishes, the layout built by SetupLayout also gets its IsAppearing
                // call, which the Appearing handler could not make while the layout was missing.
                ViewModel.FinishedLoading += (s, ex) => { Layout_Appearing(s, ex); };
                ViewModel.Load();
                firstLoad = false;
            }
        }

        void Layout_Appearing(object sender, EventArgs e)
        {
            if (ViewModel != null && ViewModel.Layout != null)
            {
                ViewModel.Layout.IsAppearing();
            }
        }

        /// <summary>
        /// Placeholder content, shown until SetupLayout replaces Content with the rendered layout.
        /// </summary>
        protected void SetLoadingContent()
        {
            StackLayout stack = new StackLayout()
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            stack.Children.Add(new SfBusyIndicator
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ViewModel.PrimaryColor,
                AnimationType = AnimationTypes.Cupertino,
                Title = "Loading...",
                TitlePlacement = TitlePlacement.Bottom
            });
            Content = stack;
        }

        protected void SetupLayout()
        {
            // Without a layout the busy indicator stays as the content, but the Deleted handler is
            // still attached.
            if (ViewModel.Layout != null)
            {
                BackgroundColor = ViewModel.BackgroundColor;

                ViewModel.Layout.OpenPage += Layout_OpenPage;
                ViewModel.Layout.WidgetDisplayAlert += Layout_WidgetDisplayAlert;
                ViewModel.Layout.WidgetDisplayConfirm += Layout_WidgetDisplayConfirm;
                Content = ViewModel.Layout.Render(ViewModel.Object);
            }
            ViewModel.Object.Deleted += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                });
            };
        }

        /// <summary>
        /// Task.Run unwraps the returned Task&lt;bool&gt;, so callers await the user's choice. The
        /// TaskCompletionSource completes only after the main-thread alert closes: true for
        /// OkButton, false for CancelButton.
        /// </summary>
        private async Task<bool> Layout_WidgetDisplayConfirm(object sender, EventArgs args)
        {
            return await Task.Run(() =>
            {
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    WidgetDisplayAlertEventArgs e = args as WidgetDisplayAlertEventArgs;
                    bool response = await DisplayAlert(e.Title, e.Message, e.OkButton, e.CancelButton);
                    tcs.SetResult(response);
                });
                return tcs.Task;
            });
        }

        /// <summary>
        /// One-button alert whose only button shows the CancelButton text; nothing waits for it to
        /// close.
        /// </summary>
        private void Layout_WidgetDisplayAlert(object sender, EventArgs args)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                WidgetDisplayAlertEventArgs e = args as WidgetDisplayAlertEventArgs;
                await DisplayAlert(e.Title, e.Message, e.CancelButton);
            });
        }

        /// <summary>
        /// AsModal selects the modal stack; both pushes are animated.
        /// </summary>
        async void Layout_OpenPage(object sender, EventArgs e)
        {
            if ((e as OpenPageArgs).AsModal)
            {
                await Navigation.PushModalAsync((e as OpenPageArgs).Page, true);
            }
            else
            {
                await Navigation.PushAsync((e as OpenPageArgs).Page, true);
            }
        }
    }
}
