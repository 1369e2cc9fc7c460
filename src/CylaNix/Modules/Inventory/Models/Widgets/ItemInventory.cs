/*
 * Lists the inventory records of one item, newest first, with a title button that opens a create
 * page pre-filled with that item. RenderTitle stores the item in the Object field, which
 * CreateNew_Clicked reads later, so the title must be rendered before the button can work. Render
 * narrows the list with an item_id filter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    /// <summary>
    /// Provides interface widget for the inventory records of an item
    /// </summary>
    class ItemInventory : ObjectListWidget
    {
        protected Model Object;

        public ItemInventory()
            : base()
        {
            object_type = "inventory";
            acl = "inventory-records";
        }

        /// <summary>
        /// Renders the title with a create button
        /// </summary> 
        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            // Saved for CreateNew_Clicked, which casts it to Item; an object that isn't an Item
            // makes that cast throw.
            this.Object = Object;

            var CreateNew = new FAButton
            {
                Text = FontAwesome.Plus,
                FontSize = this.buttonSize,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.FromHex("#007bff")
            };
            CreateNew.Clicked += this.CreateNew_Clicked;

            // Added before base.RenderTitle builds the title. Each call appends another button.
            this.AdditionalTitleItems.Add(CreateNew);

            return base.RenderTitle(options, @default, Object);
        }

        private void CreateNew_Clicked(object sender, EventArgs e)
        {
            var c = (CylaNix.Pages.Object.Create)Activator.CreateInstance(App.Runtime.Objects.GetPage("inventory", "create"), new Inventory() { item = (Item)this.Object, item_id = this.Object.id });
            // Once the new record is saved, the list is refreshed on the main thread.
            c.ObjectSaved += (s, ex) => Device.BeginInvokeOnMainThread(() =>
            {
                ViewModel.RefreshObjects.Execute(null);
            });

            this.OnOpenPage(sender, new OpenPageArgs { Page = c, AsModal = false });
        }

        /// <summary>
        /// Renders the UI
        /// </summary> 
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            var content = base.Render(options, Object);

            // For item 42, this adds the filter item_id equal ["42"]. Each Render call adds one
            // more filter.
            ViewModel.Filters.Add(new Filter
            {
                property = "item_id",
                @operator = "equal",
                value = new string[] { Object.id.ToString() }
            });
            ViewModel.SortBy = "created_at";
            ViewModel.SortOrder = "desc";

            return content;
        }

        protected override void More_Tapped(object sender, ObjectTappedEventArgs e)
        {
            // Opens the full list for "inventory" with the "inventory-records" ACL, passing only
            // those two values to the page's constructor, with create and search turned off.
            var NewPage = (CylaNix.Pages.Object.List)Activator.CreateInstance(App.Runtime.Objects.GetPage(this.object_type ,"list"), new object[] { object_type, acl });
            NewPage.EnableCreate = false;
            NewPage.EnableSearch = false;

            this.OnOpenPage(sender, new OpenPageArgs { Page = NewPage, AsModal = false });
        }
    }
}
