/*
 * A widget on an item's page that lists the item's UPCs and shows its current UPC in the title.
 * The plus button opens CreateItemUPC, and each list row opens EditItemUPC. When either page
 * disappears, the widget shows a loading view and refreshes the item on a background thread. The
 * item's Refreshed event then rebuilds the list and the title label on the main thread. Render
 * stores the item in the Object field that ReloadUPCs and CreateNew_Clicked read, so it has to run
 * before either is used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.Inventory.Modals;
using CylaNix.Modules.Inventory.Views;
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    using Task = System.Threading.Tasks.Task;
    class ItemUPC : Widget
    {
        /// <summary>
        /// Set only by Render; RenderTitle's parameter of the same name hides it, so RenderTitle
        /// leaves it untouched.
        /// </summary>
        Model Object;

        StackLayout upcList = new StackLayout();
        WidgetContentView Content = new WidgetContentView();

        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            string currentUPC = ((Item)Object).upc;
            Label upcLabel = new Label()
            {
                Text = currentUPC,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0),
                TextColor = Color.FromHex("#dc3545"),
                VerticalOptions = LayoutOptions.Center
            };
            AdditionalTitleItems.Add(upcLabel);
            // Keeps the title label in step with the item's upc after each refresh, updating it on
            // the main thread.
            Object.Refreshed += (s, e) => {
                Device.BeginInvokeOnMainThread(() => { 
                    upcLabel.Text = ((Item)Object).upc; 
                });
            };

            var newItem = new FAButton()
            {
                Text = FontAwesome.Plus,
                FontSize = buttonSize,
                HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff")
            };
            newItem.Clicked += CreateNew_Clicked;
            AdditionalTitleItems.Add(newItem);
            return base.RenderTitle(options, @default, Object);
        }
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            this.Object = Object;
            // ReloadUPCs below replaces this loading view at once; the loading view shows again
            // while a create or edit page triggers a refresh.
            Content.SetLoadingContent();

            ReloadUPCs();
            this.Object.Refreshed += (s, e) => {
                Device.BeginInvokeOnMainThread(ReloadUPCs);
            };
            return Content;
        }

        private void ReloadUPCs()
        {
            // Clearing first makes each refresh rebuild the rows from the item's current upcs
            // instead of adding to the old ones.
            upcList.Children.Clear();
            // The model type is written out in full because, inside this class, the bare name
            // ItemUPC means the widget itself.
            foreach (CylaNix.Modules.Inventory.Models.ItemUPC UPC in ((Item)Object).upcs)
            {
                var UPCListItem = new UPCListItem()
                {
                    BindingContext = UPC
                };
                var onClick = new TapGestureRecognizer();
                onClick.Tapped += (se, erg) =>
                {
                    var editItemUPC = new EditItemUPC(Object.id, UPC);
                    editItemUPC.Disappearing += async (s, ex) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Content.SetLoadingContent();
                        });
                        // Refresh runs off the UI thread; the list comes back when it raises
                        // Refreshed, which calls ReloadUPCs on the main thread.
                        await Task.Run(() =>
                        {
                            Object.Refresh();

                        });
                    };
                    OnOpenPage(se, new OpenPageArgs()
                    {
                        Page = editItemUPC,
                        AsModal = false,
                    });
                };
                UPCListItem.GestureRecognizers.Add(onClick);
                upcList.Children.Add(UPCListItem);
            }
            Content.Content = upcList;
        }

        private void CreateNew_Clicked(object sender, EventArgs e)
        {
            // The new UPC page gets the item's id, which it sends as item_id.
            var createUPC = new CreateItemUPC(Object.id);
            createUPC.Disappearing += async (s, ex) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Content.SetLoadingContent();
                });
                await Task.Run(() =>
                {
                    Object.Refresh();

                });
            };
            OnOpenPage(sender, new OpenPageArgs()
            {
                Page = createUPC,
                AsModal = false,
            });
        }
    }
}
