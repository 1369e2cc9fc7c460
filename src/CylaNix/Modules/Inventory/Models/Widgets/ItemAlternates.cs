/*
 * Shows an item's alternate items and links a chosen item as a new alternate through an HTTP POST.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;
using System.Threading.Tasks;
using CylaNix.Network;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    using Task = System.Threading.Tasks.Task;
    class ItemAlternates : ItemChildren
    {
        public ItemAlternates()
            : base()
        {
            // Runs after the base constructor, so this false overrides whatever value the base
            // set.
            EnableCreate = false;
        }

        /// <summary>
        /// Renders the UI
        /// </summary> 
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            var c = base.Render(options, Object);
            // Set after base.Render, joining the registered "api-alternates" URL and the object id
            // with no separator; a URL ending in "/" plus id 7 gives that URL followed by 7.
            ViewModel.URL = App.Runtime.Objects.GetRegisteredObject("inventory_item").urls["api-alternates"] + Object.id;
            return c;
        }

        protected async override void AttachChild(Model selectedObject)
        {
            try
            {
                // For item 7 and selected item 12, this posts "real_values=1&alternate_id=12" to
                // .../alternates/7/add. The HTTPError handler is attached before SendRequest and
                // shows its alert on the main thread.
                var URL = @"/api/v2/crmobjects/inventory_item/alternates/" + Object.id + @"/add";
                await Task.Run(() =>
                {
                    using (var request = new App.Network.PostRequest(URL, "real_values=1&alternate_id=" + selectedObject.id))
                    {
                        request.HTTPError += (s, d) => Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", d.Message, "Ok"));
                        request.SendRequest();
                    }
                });
            }
            catch (Exception e)
            {
                DisplayAlert("Error", e.Message, "Ok");
            }
        }
    }
}
