/*
 * Shows a model object through a configured form and adds title buttons to edit it, view its
 * change history and delete it. RenderTitle first works out the permission name stored in acl,
 * then builds each button name from it, such as "edit-" plus acl, and asks App.Gate whether that
 * permission is allowed. Render picks the form named by the form_id option, or else the type's
 * default form. It then draws that form read-only in the app's colours and passes the form's page
 * requests on through this widget's OpenPage event.
 */
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using CylaNix.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
    /// <summary>
    /// Widget for handling the display of a form.</summary>
    class ObjectFormWidget : Widget
    {
        /// <summary>
        /// Called to render the options associated with this widget.</summary>
        /// <param name="options">
        /// Options for this widget.</param>
        /// <returns>
        /// Content view.</returns>
        public override ContentView RenderWidgetOptions(SortedList<string, string> options)
        {
            return base.RenderWidgetOptions(options);
        }
        /// <summary>
        /// Object type for this page.</summary>
        protected string object_type; // The Object Type to retrieve
        /// <summary>
        /// Get the type of object for this page.</summary>
        public string ObjectType { get { return object_type; } }
        /// <summary>
        /// ACL required for this view.</summary>
        public string acl { get; set; }
        /// <summary>
        /// Constructor for Object Form Widget.</summary>
        public ObjectFormWidget()
        {
            // The option defaults mean "use the type's default form" (form_id 0, see Render) and
            // "show the history and delete buttons" (advanced-buttons 1).
            canModifyTitle = true;
            defaults.Add("form_id", "0");
            defaults.Add("advanced-buttons", "1");
        }
        /// <summary>
        /// Render the object form title.</summary>
        /// <param name="options">
        /// Options set for this widget.</param>
        /// <param name="default">
        /// Default title if no title has been set.</param>
        /// <param name="Object">
        /// Model object which is represented by this form.</param>
        /// <returns>
        /// WidgetTitleView representing the title.</returns>
        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            // The acl is taken from the first source that gives one: the capability option, then
            // the registered object's own acl, then the type's lower-cased name. For example, a
            // blank capability, no registered acl and the name "Contacts" give acl "contacts", so
            // the edit button depends on "edit-contacts".
            if (string.IsNullOrEmpty(options["capability"]))
            {
                if (!string.IsNullOrEmpty(App.Runtime.Objects.GetRegisteredObject(object_type).acl))
                {
                    acl = App.Runtime.Objects.GetRegisteredObject(object_type).acl;
                }
                else
                {
                    acl = App.Runtime.Objects.GetName(object_type, true, true).ToLower();
                }
            }
            else
            {
                acl = options["capability"];
            }
            if (App.Gate.Allows("edit-" + acl))
            {
                FAButton fa_edit = new FAButton { Text = FontAwesome.Pencil, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                fa_edit.Clicked += (s, e) =>
                {
                    // The edit page for the object's own type is created with the shown object as
                    // its constructor argument.
                    Pages.Object.Edit page = (Pages.Object.Edit)Activator.CreateInstance(App.Runtime.Objects.GetPage(Object.GetObjectType(), "edit"), new object[] { Object });
                    // When the edit page saves, the saved object is cloned with the shown object
                    // as the argument, so the widget keeps working with the same Object reference.
                    page.ObjectSaved += (o, er) =>
                    {
                        (er as Pages.Object.ObjectSavedEventArgs).Object.Clone(Object);
                    };
                    OnOpenPage(s, new OpenPageArgs { Page = page, AsModal = false });
                };
                AdditionalTitleItems.Add(fa_edit);
            }
            if (options["advanced-buttons"] == "1")
            {
                // IsRegistered is checked first, so hasAudit is only read for a registered type.
                if (App.Runtime.Objects.IsRegistered(object_type) && App.Runtime.Objects.GetRegisteredObject(object_type).hasAudit)
                {
                    FAButton fa_history = new FAButton { Text = FontAwesome.History, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                    fa_history.Clicked += (s, e) =>
                    {
                        Pages.Object.ChangeLog page = new Pages.Object.ChangeLog(Object.GetObjectType(), Object.id);
                        OnOpenPage(s, new OpenPageArgs { Page = page, AsModal = false });
                    };
                    AdditionalTitleItems.Add(fa_history);
                }
                if (App.Runtime.Objects.IsRegistered(object_type))
                {
                    App.Gate.Allows("merge-" + acl);
                }

                if (App.Gate.Allows("delete-" + acl))
                {
                    FAButton fa_delete = new FAButton { Text = FontAwesome.Trash, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.Red };
                    fa_delete.Clicked += async (s, e) =>
                    {
                        // The delete runs only when the confirm task returns true.
                        // Widget.DisplayConfirm returns false when nothing handles
                        // WidgetDisplayConfirm, so with no listening page nothing is deleted.
                        if (await DisplayConfirm("Delete", "Delete " + Object.title + "?", "Yes", "No")) Object.Delete();
                    };
                    AdditionalTitleItems.Add(fa_delete);
                }
            }
            return base.RenderTitle(options, @default, Object);
        }
        /// <summary>
        /// Render the form.</summary>
        /// <param name="options">Options set for this form.</param>
        /// <param name="Object">Model object to render form for.</param>
        /// <returns>View for rendering.</returns>
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            // Without an object type no form can be found, so a plain message label is shown in
            // place of the form.
            if(string.IsNullOrEmpty(object_type))
            {
                Label lbl = new Label { Text = "Object Type not set", FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center };
                lbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
                return new WidgetContentView(lbl);
            }
            Form form = null;
            int form_id = 0;
            // A form_id is used only if it parses as an int, is above zero and matches a form of
            // this type. For example, "7" picks form 7 if that form exists, while "0", "abc" or an
            // unknown 12 all leave form null.
            if(options.ContainsKey("form_id") && int.TryParse(options["form_id"], out form_id) && form_id > 0 && App.Runtime.Forms.GetForms(object_type).Exists((Form x) => x.id == form_id))
            {
                form = App.Runtime.Forms.GetForms(object_type).First((Form x) => x.id == form_id);
            }
            if (form == null)
            {
                // This is the fallback to the type's default form, which may also be null.
                form = App.Runtime.Forms.GetForm(object_type);
            }
            if (form != null)
            {
                // IsEditing is set to false so the form renders as a read-only view of the object.
                form.IsEditing = false;
                // Pages the form asks to open go out through this widget's OpenPage event, like
                // the title buttons' pages.
                form.OpenPage += OnOpenPage;
                form.BackgroundColor = Color.FromHex(App.Settings.BackgroundColor);
                form.PrimaryColor = Color.FromHex(App.Settings.PrimaryColor);
                form.SecondaryColor = Color.FromHex(App.Settings.SecondaryColor);
                Xamarin.Forms.View form_view = form.Render(Object);
                form_view.HorizontalOptions = LayoutOptions.FillAndExpand;
                form_view.VerticalOptions = LayoutOptions.FillAndExpand;
                // In Xamarin.Forms a HeightRequest of -1 means no explicit height, so the view is
                // sized by its content and the fill options.
                form_view.HeightRequest = -1;
                return new WidgetContentView(form_view);
            }
            // This point is reached only when neither the chosen form_id nor the default lookup
            // gave a form.
            Label label = new Label { Text = "Form Not Found", FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center };
            label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            return new WidgetContentView(label);
        }
    }
}
