/*
 * A page for editing one UPC record of an inventory item. The constructor fills three masked text
 * fields and a switch from the ItemUPC passed in. The scan button can overwrite the UPC field with
 * a camera barcode read. The toolbar's save and delete actions each send a request on a background
 * task and close the page when the server replies. The request handlers return to the main thread
 * before they show alerts or navigate.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using CylaNix.App.Network;
using CylaNix.Modules.Inventory.Models;
using CylaNix.Network;
using CylaNix.Pages.Object;
using CylaNix.Views;
using Newtonsoft.Json;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using static CylaNix.App.Runtime;

namespace CylaNix.Modules.Inventory.Modals
{
    using Task = System.Threading.Tasks.Task;
    using PostRequest = CylaNix.App.Network.PostRequest;
    using DeleteRequest = CylaNix.App.Network.DeleteRequest;
    public class EditItemUPC : ContentPage
    {
        SfMaskedEdit upc;
        SfMaskedEdit packaging;
        SfMaskedEdit description;
        Switch isDefault;
        FAButton scanButton;
        int item_id;
        ItemUPC UPC;

        public EditItemUPC (int itemId, ItemUPC UPC)
        {
            // The three text inputs share the same settings, so a style change has to be repeated
            // in each of them.
            upc = new SfMaskedEdit () 
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };
            packaging = new SfMaskedEdit ()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            description = new SfMaskedEdit ()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            isDefault = new Switch ()
            {
                HorizontalOptions = LayoutOptions.End,
            };

            scanButton = new FAButton ()
            {
                Text = FontAwesome.Scanner,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof(FAButton)),
            };

            item_id = itemId;
            // UPC must not be null, because its fields are read right away to fill the inputs, and
            // its id is sent later by both save and delete.
            this.UPC = UPC;

            this.upc.Value = UPC.upc;
            this.packaging.Value = UPC.packaging;
            this.description.Value = UPC.description;
            this.isDefault.IsToggled = UPC.@default;

            // Save is added before Delete, which sets their order in the toolbar; both buttons
            // show only an icon glyph with empty text.
            ToolbarItems.Add (new ToolbarItem (FontAwesome.Save, "", SaveUPC));
            ToolbarItems.Add (new ToolbarItem (FontAwesome.Trash, "", DeleteUPC) { IsDestructive = true });

            // The scan replaces the UPC field only when the scanner returns a result; a null
            // result leaves whatever was typed.
            scanButton.Clicked += async (sender,e) => 
            {
                var scanner = new MobileBarcodeScanner();
                var result = await scanner.Scan ();

                if (result != null) 
                {
                    upc.Value = result.Text;
                }
            };

            Content = new StackLayout ()
            {
                Margin = new Thickness (10d, 15d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Label ()
                    {
                        Text = "Edit UPC",
                        FontSize = Device.GetNamedSize (NamedSize.Large, typeof (Label)),
                        TextColor = Color.FromHex ("#189DFF"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new Label ()
                    {
                        Text = "UPC",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    new StackLayout ()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = 0d,
                        Children = 
                        {
                            upc,
                            scanButton
                        }
                    },
                    new Label (){ Text = "Packaging", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand },
                    packaging,
                    new Label () { Text = "Description", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand },
                    description,
                    new Label () { Text = "Default", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand },
                    isDefault
                }
            };
        }

        /// <summary>
        /// Asks for confirmation first; choosing "No" does nothing. On confirmation a delete
        /// request carrying upc_id is sent, and a reply closes the page, while an HTTP error shows
        /// an alert and keeps the page open.
        /// </summary>
        async void DeleteUPC ()
        {
            var confirm = await DisplayAlert ("Delete", "Are you sure you want to delete this UPC?", "Yes", "No");

            if (confirm)
            {
                try 
                {
                    // The request is built and sent inside Task.Run so SendRequest runs off the UI
                    // thread; this is why each handler below goes through
                    // Device.BeginInvokeOnMainThread before it touches alerts or navigation.
                    await Task.Run (() => 
                    {
                        using (var request = new DeleteRequest ("/api/v2/crmobjects/inventory_item/delete-upc", string.Format ("upc_id={0}", UPC.id), false)) 
                        {
                            // The handlers are attached before SendRequest so that a reply or
                            // error raised during the call is caught.
                            request.HTTPError += (s, e) => 
                            {
                                Device.BeginInvokeOnMainThread (() => 
                                {
                                    DisplayAlert ("Error", e.Message, "Ok");
                                });
                            };

                            // The reply body is not read: any received data counts as a successful
                            // delete.
                            request.DataReceived += (s, e) => 
                            {
                                Device.BeginInvokeOnMainThread (async () => 
                                {
                                    await Navigation.PopAsync ();
                                });
                            };

                            request.SendRequest ();
                        }
                    });
                    
                }
                    
                catch (Exception e)
                {
                    // Exceptions thrown while building or sending the request end up here and are
                    // shown in the same kind of alert as HTTP errors.
                    await DisplayAlert ("Error", e.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// Builds a form-encoded body from the current inputs and posts it. For example, upc "0123
        /// 45", packaging "Case/12", description empty, switch on and id 7 give
        /// "upc=0123+45&amp;packaging=Case%2F12&amp;description=&amp;default=1&amp;id=7". Because
        /// UrlEncode returns null for null and concatenation treats null as empty, an empty field
        /// is sent as "name=".
        /// </summary>
        async void SaveUPC ()
        {
            // The switch state goes as 1 or 0, and id names the record to update; id comes from
            // the UPC passed in, not from the inputs.
            var arguments = new List<string>
            {
                "upc=" + WebUtility.UrlEncode ((string) upc.Value),
                "packaging=" + WebUtility.UrlEncode ((string) packaging.Value),
                "description=" + WebUtility.UrlEncode ((string) description.Value),
                "default=" + (isDefault.IsToggled ? "1" : "0"),
                "id=" + UPC.id
            };

            try 
            {
                await Task.Run (() => 
                {
                    // The same pattern as DeleteUPC: the request runs on a background task, and
                    // its handlers return to the main thread for the UI.
                    using (var request = new PostRequest ("/api/v2/crmobjects/inventory_item/save-upc", string.Join ("&", arguments.ToArray ()), false)) 
                    {
                        request.HTTPError += (s, e) => 
                        {
                            Device.BeginInvokeOnMainThread (() => 
                            {
                                DisplayAlert ("Error", e.Message, "Ok");
                            });
                        };

                        // Any reply counts as success: the body is ignored and the page is popped,
                        // so the caller sees the edit page close.
                        request.DataReceived += (s, e) => 
                        {
                            Device.BeginInvokeOnMainThread (async () => 
                            {
                                await Navigation.PopAsync ();
                            });
                        };

                        request.SendRequest ();
                    }
                });
            }

            catch (Exception e)
            {
                // Only exceptions from the Task.Run body arrive here; HTTP failures are reported
                // through the HTTPError handler instead.
                await DisplayAlert ("Error", e.Message, "Ok");
            }
        }
    }
}
