/*
 * Builds the create-referral screen on the generic Create view model for the "lead" object type.
 * LoadModel seeds a new Lead with the status taken from the module settings. LoadForm fetches the
 * form layout and copies this screen's colors into it. LoadModel reads Module, which only the
 * ReferralModule setter assigns, so that setter has to run before LoadModel.
 */
using System;
using Abundance.Models;
using Abundance.Network;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Network;
using CylaNix.ViewModels.Object;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Abundance.ViewModels
{
    using GetRequest = Abundance.Network.GetRequest;
    class NewReferral : Create
    {
        private Module Module;

        public Module ReferralModule
        {
            get { return Module; }
            set 
            { 
                this.Module = value;
                // Primary and secondary both come from the same setting, so the form gets one text
                // color.
                PrimaryColor = Color.FromHex(Module.settings["new_referral_text_color"]);
                SecondaryColor = Color.FromHex(Module.settings["new_referral_text_color"]);
                BackgroundColor = Color.FromHex(Module.settings["new_referral_background_color"]);
            }
        }

        public NewReferral(string type) : base("lead")
        {
            Title = "New Referral";
        }

        protected override void LoadModel()
        {
            // Int32.Parse throws if the new_status setting isn't a whole number, such as "abc".
            Object = new Lead
            {
                status = Int32.Parse(Module.settings["new_status"])
            };
        }

        protected override void LoadForm()
        {
            string reqParameters = "";
            // Runs on the caller's thread, and its empty parameters send no user token.
            using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/leads/form", reqParameters))
            {
                webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                {
                    if (!String.IsNullOrEmpty(e.Data))
                    {
                        Form = JsonConvert.DeserializeObject<Form>(e.Data);
                        // Colors are copied only when a form arrived; an empty body leaves Form as
                        // it was.
                        Form.PrimaryColor = PrimaryColor;
                        Form.SecondaryColor = SecondaryColor;
                        Form.BackgroundColor = BackgroundColor;
                    }
                };

                webReq.HTTPError += delegate (object sender, HTTPErrorEventArgs e)
                {
                    OnErrorLoading(e);
                };

                webReq.SendRequest();
            }
        }
    }
}
