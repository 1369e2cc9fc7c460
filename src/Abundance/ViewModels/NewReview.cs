/*
 * Sets up the new-review screen as a Create view model for the "abundance_review" type, coloring
 * it from the module settings in the constructor. LoadModel starts from an empty Review, and
 * LoadForm fetches the review form definition from the server.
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
    class NewReview : Create
    {
        private Module Module;
        public NewReview(Module module) : base("abundance_review")
        {
            this.Module = module;

            Title = "New Review";
            // Primary and secondary both use text_color, and the background uses background_color.
            PrimaryColor = Color.FromHex(module.settings["text_color"]);
            SecondaryColor = Color.FromHex(module.settings["text_color"]);
            BackgroundColor = Color.FromHex(module.settings["background_color"]);

        }

        protected override void LoadModel()
        {
            Object = new Review();
        }

        protected override void LoadForm()
        {
            string reqParameters = "";
            // Sent with empty parameters, so no user token goes with it; it runs on the caller's
            // thread.
            using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/reviews/form", reqParameters))
            {
                webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                {
                    if (!String.IsNullOrEmpty(e.Data))
                    {
                        // Form is replaced only for a non-empty body; HTTP errors go to
                        // OnErrorLoading instead.
                        Form = JsonConvert.DeserializeObject<Form>(e.Data);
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
