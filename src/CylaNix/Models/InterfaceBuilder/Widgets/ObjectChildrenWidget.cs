using CylaNix.Models.Objects;
using CylaNix.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
    /// <summary>
    /// Widget for handling the display of child objects.</summary>
    class ObjectChildrenWidget : ObjectListWidget
    {
        /// <summary>
        /// Get/set whether the widget should allow for creating new child objects.</summary>
        public bool EnableCreate { get; set; } = true;
        /// <summary>
        /// Get/set whether the widget should allow for searching for child objects.</summary>
        public bool EnableFind { get; set; } = true;
        /// <summary>
        /// The parent object for this object, if one exists.</summary>
        protected Model parent;
        /// <summary>
        /// The object whose children are shown.</summary>
        protected Model Object;
        /// <summary>
        /// Constructor for child object widget.</summary>
        public ObjectChildrenWidget()
        {
            // Add throws if the base class has already put a form_id key into defaults.
            defaults.Add("form_id", "0");
        }
        /// <summary>
        /// Render the widget title.</summary>
        /// <param name="options">
        /// Options set for this widget.</param>
        /// <param name="default">
        /// What to render if title is blank.</param>
        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            // The model is kept so the button handlers, which run later, know which record they
            // act on.
            this.Object = Object;
            // A parent_id of zero or less means there is no parent, so no lookup is made and no
            // parent button is shown.
            if (Object.parent_id > 0)
            {
                // Blocks the calling thread until the lookup finishes; Task.Run keeps the await
                // off the UI context so .Result does not wait on itself.
                parent = Task.Run(async () => { return (await App.Runtime.Objects.GetInstance(ObjectType, Object.parent_id)); }).Result;
                if (parent != null)
                {
                    FAButton fa_view_page = new FAButton { Text = FontAwesome.ExternalLink, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                    if (parent != null) fa_view_page.Clicked += ParentButton_Clicked;
                    AdditionalTitleItems.Add(fa_view_page);
                }
            }
            // The title shows at most three buttons, in the order parent, create and find.
            if (EnableCreate)
            {
                FAButton fa_create_new = new FAButton { Text = FontAwesome.Plus, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                fa_create_new.Clicked += CreateNew_Clicked;

                AdditionalTitleItems.Add(fa_create_new);
            }
            if (EnableFind)
            {
                FAButton fa_find_child = new FAButton { Text = FontAwesome.Search, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                fa_find_child.Clicked += FindChild_Clicked;
                AdditionalTitleItems.Add(fa_find_child);
            }
            return base.RenderTitle(options, @default, Object);
        }
        /// <summary>
        /// Triggered when the user tries to view more information about the selected child object.</summary>
        /// <param name="sender">
        /// Object sending the event.</param>
        /// <param name="e">
        /// Event Argument.</param>
        protected override void More_Tapped(object sender, ObjectTappedEventArgs e)
        {
            // The sub-list is opened read-only: creating and searching are turned off before it is
            // shown.
            Pages.Object.SubList toOpen = (Pages.Object.SubList)Activator.CreateInstance(App.Runtime.Objects.GetPage(object_type, "sublist"), new object[] { object_type, this.acl, e.Model.GetObjectType(), e.Model.id });
            toOpen.EnableCreate = false;
            toOpen.EnableSearch = false;
            OnOpenPage(sender, new OpenPageArgs { Page = toOpen, AsModal = false });
        }
        /// <summary>
        /// Triggered when the user has tapped on the "Find" button.  opens a search dialogue that allows one to select an existing object
        /// to make a child of this object.</summary>
        /// <param name="sender">
        /// Object sending the event.</param>
        /// <param name="e">
        /// Event arguments.</param>
        protected virtual void FindChild_Clicked(object sender, EventArgs e)
        {
            // The zero passed here is forwarded to the search page as it stands.
            Pages.Object.Search page = new Pages.Object.Search(ObjectType, Object.GetObjectType(), 0);
            page.DisplayTypeSelector = false;
            page.EnableCreate = false;
            // The choice is read when the search page goes away, and picking the current record
            // itself is ignored so it never becomes its own child.
            page.Disappearing += (s, ex) =>
            {
                if (page.SelectedObject != null && page.SelectedObject.id != Object.id)
                {
                    AttachChild(page.SelectedObject);
                }
            };
            OnOpenPage(sender, new OpenPageArgs { Page = page, AsModal = false });
        }
        /// <summary>
        /// Triggers when the user selects an object to add as a child object for the current child.
        /// </summary>
        /// <param name="selectedObject">
        /// Child object that should be a child of this object.</param>
        protected async virtual void AttachChild(Model selectedObject)
        {
            try
            {
                // The URL is built from the registered children endpoint followed by the record id
                // and "/add"; a missing key throws and is reported by the catch below.
                string URL = App.Runtime.Objects.GetRegisteredObject(ObjectType).urls["api-children"] + Object.id + "/add";
                await Task.Run(() =>
                {
                    // The request runs off the UI thread, so its handlers have to marshal back to
                    // the main thread before reloading the list or showing an alert.
                    using (App.Network.PostRequest request = new App.Network.PostRequest(URL, "child_id=" + selectedObject.id, false))
                    {
                        request.DataReceived += (s, d) =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ViewModel.RefreshObjects.Execute(null);
                            });
                        };
                        request.HTTPError += (s, d) =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Error", d.Message, "Ok");
                            });
                        };
                        request.SendRequest();
                    };
                });
            }
            catch (Exception e)
            {
                DisplayAlert("Error", e.Message, "Ok");
            }
        }
        /// <summary>
        /// Called when the user has tapped the "New" button which should create a new child to this object.</summary>
        /// <param name="sender">
        /// Object sending the event.</param>
        /// <param name="e">
        /// Event arguments.</param>
        protected virtual void CreateNew_Clicked(object sender, EventArgs e)
        {
            Pages.Object.Create page = (Pages.Object.Create)Activator.CreateInstance(App.Runtime.Objects.GetPage(ObjectType, "create"), new object[] { ObjectType });
            // The new record is tied to this record as its parent before the page opens.
            page.ParentID = Object.id;
            page.ParentType = Object.GetObjectType();
            page.ObjectSaved += (s, ex) =>
            {
                // The list reloads on the main thread after a save, because ObjectSaved may be
                // raised off it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModel.RefreshObjects.Execute(null);
                });
            };
            OnOpenPage(sender, new OpenPageArgs { Page = page, AsModal = false });
        }
        /// <summary>
        /// Triggered when the user taps on the button to view the parent of this child object.</summary>
        /// <param name="sender">
        /// Object sending the event.</param>
        /// <param name="e">
        /// Event arguments.</param>
        protected virtual void ParentButton_Clicked(object sender, EventArgs e)
        {
            Type type = App.Runtime.Objects.GetPage(ObjectType, "view");
            // Object types registered with layouts use the layout view page in place of the plain
            // view page.
            if (App.Runtime.Objects.GetRegisteredObject(ObjectType).hasLayouts)
            {
                type = App.Runtime.Objects.GetPage(ObjectType, "layout_view");
            }
            OnOpenPage(sender, new OpenPageArgs { Page = (ContentPage)Activator.CreateInstance(type, new object[] { parent }), AsModal = false });
        }
        /// <summary>
        /// Renders the guts of the widget.
        /// </summary>
        /// <param name="options">
        /// Options for this widget.</param>
        /// <param name="Object">
        /// Model object.</param>
        /// <returns>
        /// WidgetContentView.</returns>
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            // Children are listed by the shown record's id and type, so both must be set before
            // the base list renders.
            ParentId = Object.id;
            ParentType = Object.GetObjectType();
            return base.Render(options, Object);
        }
    }
}
