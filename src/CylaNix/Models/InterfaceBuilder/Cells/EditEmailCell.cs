/*
 * Adapts the masked text row to e-mail addresses, with an e-mail keyboard and a regex mask. When
 * isUnique is set, each change that passes the mask triggers a server check, and a taken address
 * highlights the row. The request runs on a worker thread. Its callbacks set isValueUnique and
 * pass Highlight or Normalize back to the main thread, where UI work must happen.
 */
using System;
using System.Threading.Tasks;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;
using CylaNix.App.Network;
using  CylaNix.Network;
using GetRequest = CylaNix.App.Network.GetRequest;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditEmailCell : EditTextCell
    {
        /// <summary>
        /// When false (the default), no server check is made and isValueUnique keeps its last
        /// value.
        /// </summary>
        public bool isUnique { get; set; }
        public int object_id { get; set; }
        /// <summary>
        /// Starts true, so a row that has never been checked counts as unique.
        /// </summary>
        public bool isValueUnique { get; set; } = true;
        public string object_type { get; set; } = "client";
        public string property { get; set; } = "email_address";
        public EditEmailCell(string name, string value) : base(name,value) {
            Text.Keyboard = Xamarin.Forms.Keyboard.Email;
            Text.MaskType = MaskType.RegEx;
            // IncludeLiterals on the next line keeps literal characters such as '@' in Value.
            Text.Mask = "[A-Za-z0-9._%-]+@[A-Za-z0-9-]+.([A-Za-z.]{2,20})";
            Text.ValueMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.CutCopyMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.HidePromptOnLeave = true;
            Text.SkipLiterals = false;           
            Text.ValueChanged += Text_ValueChanged;
        }
        private async void Text_ValueChanged(object sender, EventArgs te)
        {
            // Input the mask flags as invalid never reaches the server.
            if (isUnique && !(sender as SfMaskedEdit).HasError)
            {
                try
                {
                    await Task.Run(() =>
                    {
                        // For the defaults and object_id 7, the path is
                        // "/api/v2/crmobjects/client/unique/7/email_address" and the query is
                        // "email_address=" plus the typed text.
                        using (GetRequest req = new GetRequest("/api/v2/crmobjects/" + object_type + "/unique/" + object_id + "/" + property, property + "=" + Text.Value))
                        {
                            req.HTTPError += (sr, re) =>
                            {
                                // Only HTTP 412 counts as "already in use". Any other error code
                                // leaves isValueUnique and the row's look unchanged.
                                if (re.Code == 412)
                                {
                                    isValueUnique = false;
                                    // These handlers run on the worker thread, so the row is
                                    // restyled through the main thread.
                                    Device.BeginInvokeOnMainThread(() => {
                                        Highlight();
                                    });
                                }
                            };
                            req.DataReceived += (sr, e) =>
                            {
                                // Any response that delivers data marks the value as unique and
                                // clears the highlight.
                                isValueUnique = true;
                                Device.BeginInvokeOnMainThread(delegate {
                                    Normalize();
                                });
                            };
                            req.SendRequest();
                        }
                    });
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
}
