/*
 * A page for choosing an inventory bin from a warehouse plus a typed location code. The
 * constructor pre-fills both from the inventory's current bin, if it has one. Tapping the
 * warehouse cell opens a search page and records the chosen warehouse when that page disappears.
 * The check toolbar action posts the location and warehouse id. A non-empty reply is deserialized
 * into the public SelectedBin and the page is popped, so the caller reads SelectedBin after this
 * page closes.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CylaNix.App.Network;
using CylaNix.Modules.Inventory.Models;
using CylaNix.Network;
using CylaNix.Pages.Object;
using Newtonsoft.Json;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;
using static CylaNix.App.Runtime;

namespace CylaNix.Modules.Inventory.Modals
{
    using Task = System.Threading.Tasks.Task;
    using PostRequest = CylaNix.App.Network.PostRequest;
    public class SelectInventoryBin : ContentPage
    {
        /// <summary>
        /// Public so the opening page can read the result. It starts as the inventory's current bin
        /// (null if there is none) and is replaced only when the server returns non-empty bin data.
        /// </summary>
        public InventoryBin SelectedBin;
        InventoryWarehouse SelectedWarehouse;
        Label Display;
        protected SfMaskedEdit Text;

        public SelectInventoryBin (Models.Inventory inventory)
        {
            Title = "Select Bin";

            ToolbarItems.Add (new ToolbarItem (FontAwesome.Check, "", GetBin));

            Display = new Label ()
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize (NamedSize.Small,typeof (Label)),
                TextColor = Branding.PrimaryColor,
                Text = "Location"
            };

            // The mask L-L-00-00 asks for two letters and two pairs of digits, separated by
            // dashes. With ExcludePromptAndLiterals, Value holds only the typed characters, so
            // typing A-B-01-02 gives "AB0102", and that is what GetBin sends as location.
            Text = new SfMaskedEdit ()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                MaskType = MaskType.Simple,
                Mask = "L-L-00-00",
                ValueMaskFormat = MaskFormat.ExcludePromptAndLiterals,
                TextColor = Branding.SecondaryColor
            };

            // This stays 0 when the inventory has no bin, so the warehouse cell starts with no
            // warehouse chosen.
            var warehouseId = 0;

            // When bin is set, bin.warehouse must not be null, because its id and the object
            // itself are read directly.
            if (inventory.bin != null) 
            {
                warehouseId = inventory.bin.warehouse.id;
                SelectedWarehouse = inventory.bin.warehouse;
                Text.Value = inventory.bin.title;
                SelectedBin = inventory.bin;
            }

            var cell = new CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell ("Warehouse", "inventory_warehouse", warehouseId)
            {
                isRequired = false,
                PrimaryColor = Branding.PrimaryColor,
                SecondaryColor = Branding.SecondaryColor
            };

            cell.Tapped += async (sender, e) => 
            { 
                // The search takes the cell's current warehouse id, so a warehouse picked earlier
                // stays when the search is left without a selection.
                var page = new Search ("inventory_bin", "inventory_warehouse", ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentID) { DisplayTypeSelector = false };
                // The parent id and type are copied back even when nothing was picked.
                // SelectedWarehouse changes only when the search returns a selected object.
                page.Disappearing += (s, earg) => 
                {
                    ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentID = page.ParentID;
                    ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentType = page.ParentType;

                    if (page.SelectedObject != null)
                    {
                        // The cast assumes the search returns InventoryWarehouse objects; this
                        // field is what GetBin checks and sends.
                        SelectedWarehouse = (InventoryWarehouse) page.SelectedObject;
                        ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).UpdateText (SelectedWarehouse);
                    }
                };

                await Navigation.PushAsync (page);
            };

            Content = new StackLayout ()
            {
                Children =
                {
                    cell,
                    new StackLayout ()
                    {
                        Padding = new Thickness (5d),
                        Orientation = StackOrientation.Horizontal,
                        Children = 
                        {
                            Display,
                            Text
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Stops with an alert if no warehouse has been chosen, whether from the inventory's bin or
        /// from the search. Otherwise it posts the location and warehouse id; for example location
        /// "AB0102" with warehouse 4 posts "location=AB0102&amp;warehouse_id=4".
        /// </summary>
        async void GetBin ()
        {
            if (SelectedWarehouse == null)
            {
                await DisplayAlert ("Error", "Please select a warehouse.", "Ok");
                return;
            }

            var arguments = new List<string>()
            {
                "location=" + WebUtility.UrlEncode ((string) Text.Value),
                "warehouse_id=" + WebUtility.UrlEncode (SelectedWarehouse.id.ToString ())
            };

            try 
            {
                await Task.Run (() => 
                {
                    using (var request = new PostRequest ("/api/v2/crmobjects/inventory_bin/get-bin", string.Join ("&",arguments.ToArray()), false)) 
                    {
                        request.HTTPError += (s, e) => 
                        {
                            Device.BeginInvokeOnMainThread (() => 
                            {
                                DisplayAlert ("Error", e.Message, "Ok");
                            });
                        };

                        request.DataReceived += (sender, e) => 
                        {
                            // An empty reply is treated as an unknown bin: SelectedBin keeps its
                            // previous value and the page stays open.
                            if (!string.IsNullOrEmpty (e.Data))
                            {
                                // SelectedBin is assigned on the background thread before the pop
                                // is queued, so it is already set when the page disappears.
                                SelectedBin = (InventoryBin) JsonConvert.DeserializeObject (e.Data, typeof (InventoryBin));

                                Device.BeginInvokeOnMainThread (async () => 
                                {
                                    await Navigation.PopAsync (); 
                                });
                            }

                            else 
                            {
                                Device.BeginInvokeOnMainThread (() => 
                                {
                                    DisplayAlert ("Error", "Unknown bin data.", "Ok");
                                });
                            }
                        };

                        request.SendRequest ();
                    }
                });
            }

            catch (System.Exception e)
            {
                // Exceptions from building or sending the request are shown here; SelectedBin is
                // left unchanged.
                await DisplayAlert ("Error", e.Message, "Ok");
                return;
            }
        }
    }
}
