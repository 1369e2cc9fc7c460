/*
 * A page for adding a UPC to one inventory item. It collects the code, packaging, description and
 * a default flag, and posts them to the server as a form-encoded body. The code can be typed, or
 * filled from a camera scan that writes the decoded text into the UPC field. The check toolbar
 * item runs CreateUPC, which sends the request on a background thread and returns to the main
 * thread to show an error or to pop the page. Popping the page raises Disappearing, which the
 * item's UPC widget uses to refresh its list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CylaNix.App.Network;
using CylaNix.Network;
using CylaNix.Views;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;
using ZXing.Mobile;

namespace CylaNix.Modules.Inventory.Modals
{
    using Task = System.Threading.Tasks.Task;
    using PostRequest = CylaNix.App.Network.PostRequest;
    public class CreateItemUPC : ContentPage
    {
        SfMaskedEdit upc, packaging, description;
        Switch isDefault;
        FAButton scanButton;
        /// <summary>
        /// Id of the item the new UPC belongs to; it is sent unchanged as item_id.
        /// </summary>
        int item_id;

        public CreateItemUPC(int itemId)
        {
            // The three text fields share one setup: a RegEx mask type with an empty mask,
            // validation on lost focus, and transparent borders in both normal and error states.
            upc = new SfMaskedEdit
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            packaging = new SfMaskedEdit
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            description = new SfMaskedEdit()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",
                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            isDefault = new Switch { HorizontalOptions = LayoutOptions.End };

            scanButton = new FAButton()
            {
                Text = FontAwesome.Scanner,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(FAButton))
            };

            item_id = itemId;

            // The check item calls CreateUPC with whatever the fields and switch hold at the
            // moment it is tapped.
            this.ToolbarItems.Add(new ToolbarItem(FontAwesome.Check, "", CreateUPC));

            // Scanning replaces the UPC field's value with the decoded text; a null result leaves
            // the field as it was.
            scanButton.Clicked += async (object sender, EventArgs e) =>
            {
                var scanner = new MobileBarcodeScanner();

                var result = await scanner.Scan();
                if (result != null)
                {
                    upc.Value = result.Text;
                }
            };

            Content = new StackLayout
            {
                Margin = new Thickness(10, 15),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new Label {
                        Text = "Add UPC",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("#189DFF"),
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new Label
                    {
                        Text = "UPC",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            upc,
                            scanButton
                        },
                        Margin = 0
                    },
                    new Label
                    {
                        Text = "Packaging",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    packaging,

                    new Label
                    {
                        Text = "Description",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    description,
                    new Label
                    {
                        Text = "Default",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                    isDefault
                }
            };
        }

        async void CreateUPC() {

            // Each entry is one key=value pair, later joined with '&'. Text values are URL-encoded
            // so spaces or '&' can't break the body. For example, packaging "Case of 12" with the
            // switch on for item 42 gives "...&packaging=Case+of+12&...&default=1&item_id=42".
            List<string> arguments = new List<string>()
            {
                "upc=" + WebUtility.UrlEncode((string)upc.Value),
                "packaging=" + WebUtility.UrlEncode((string)packaging.Value),
                "description="+ WebUtility.UrlEncode((string)description.Value),
                "default=" + (isDefault.IsToggled ? "1" : "0"),
                "item_id=" + item_id
            };

            try
            {
                // The request runs on a thread-pool thread, so its callbacks hop back with
                // BeginInvokeOnMainThread, because alerts and navigation must run on the UI
                // thread.
                await Task.Run(() => {
                    using (PostRequest request = new PostRequest("/api/v2/crmobjects/inventory_item/save-upc", string.Join("&", arguments.ToArray())))
                    {
                        // Handlers are attached before SendRequest so they are already in place
                        // when it reports an HTTP error or data.
                        request.HTTPError += (s, e) => {
                            Device.BeginInvokeOnMainThread(() => { DisplayAlert("Error", e.Message, "Ok"); });
                        };
                        // Any received data counts as success: the page closes without reading the
                        // response.
                        request.DataReceived += (s, e) =>
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Navigation.PopAsync();
                            });
                        };
                        request.SendRequest();
                    }
                });
            } catch(Exception e)
            {
                // Exceptions thrown inside the Task.Run delegate surface at the await and are
                // shown here.
                await DisplayAlert("Error", e.Message, "Ok");
            }
        }

        /// <summary>
        /// Does the same as the scan handler built in the constructor: it scans and copies the text
        /// into the UPC field when a result comes back.
        /// </summary>
        private async void ScanButton_Clicked(object sender, EventArgs e)
        {
            var scanner = new MobileBarcodeScanner();

            var result = await scanner.Scan();
            if (result != null)
            {
                upc.Value = result.Text;
            }
        }
    }
}
