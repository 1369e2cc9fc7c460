using CylaNix.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
    /// <summary>
    /// Widget for viewing and creating activity for a given object.</summary>
    class ObjectActivityWidget : Widget
    {
        /// <summary>
        /// Object type for this page.</summary>
        protected string object_type; // The Object Type to retrieve
        /// <summary>
        /// Get the object type for this page.</summary>
        public string ObjectType { get { return object_type; } }
        /// <summary>
        /// Constructor for the object activity widget.</summary>
        public ObjectActivityWidget()
        {
            // The title stays fixed for this widget even though RenderTitle adds a button to it.
            canModifyTitle = false;
            // Indexer assignment overwrites any existing value; this relies on defaults having
            // been created before this constructor runs.
            defaults["capability"] = "view-activity";
        }
        /// <summary>
        /// Display the widget title.
        /// </summary>
        /// <param name="options">Options set for this widget.</param>
        /// <param name="default">What to display if the title is empty.</param>
        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Objects.Model Object)
        {
            // The create button is added only when the user holds the create-activity capability;
            // the view link in Render is added regardless.
            if (App.Gate.Allows("create-activity"))
            {
                FAButton fa_new = new FAButton { Text = FontAwesome.Plus, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                fa_new.Clicked += (s, e) =>
                {
                    // The page type is looked up per object type at tap time and must have a
                    // constructor taking the model; otherwise Activator throws when the button is
                    // tapped.
                    Page page = (Page)Activator.CreateInstance(App.Runtime.Objects.GetPage(object_type, "create_activity"), new object[] { Object });
                    // Creating activity opens modally, while viewing activity in Render opens on
                    // the navigation stack.
                    OnOpenPage(s, new OpenPageArgs { Page = page, AsModal = true });
                };
                // Items accumulate across calls, so rendering the title twice on one instance adds
                // a second plus button.
                AdditionalTitleItems.Add(fa_new);
            }
            return base.RenderTitle(options, @default, Object);
        }
        /// <summary>
        /// Render the widget.</summary>
        /// <param name="options">
        /// Options set for this widget.</param>
        /// <param name="Object">
        /// Model Object.</param>
        public override WidgetContentView Render(SortedList<string, string> options, Objects.Model Object)
        {
            StackLayout layout = new StackLayout { Margin = new Thickness(5), Orientation = StackOrientation.Horizontal };
            layout.Children.Add(new Label { Text = "View Activity", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand });
            layout.Children.Add(new FALabel
            {
                Text = FontAwesome.ChevronRight,
                HorizontalOptions = LayoutOptions.End,

            });
            // The tap is attached to the whole row so the label and the chevron both open the
            // activity page.
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (sender, e) =>
            {
                Page page = (Page)Activator.CreateInstance(App.Runtime.Objects.GetPage(object_type, "activity"), new object[] { Object });
                OnOpenPage(sender, new OpenPageArgs { Page = page, AsModal = false });
            };
            layout.GestureRecognizers.Add(tgr);
            return new WidgetContentView(layout);
        }
    }
}
