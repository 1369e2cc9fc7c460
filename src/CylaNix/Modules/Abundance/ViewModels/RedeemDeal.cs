/*
 * Loads a deal from a scanned code and redeems it through two POST requests, keeping the loaded
 * deal and its load state available for data binding. Load splits the code into a deal id and an
 * optional referrer part, fetches the deal by that id and deserialises the reply into CurrentDeal.
 * Redeem posts the ids that Load stored, so Load has to run first. A successful redemption raises
 * DealRedeemed on the main thread, then clears both codes and the deal.
 */
using System;
using CylaNix.App.Network;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CylaNix.Network;
using CylaNix.Modules.Abundance.Models;

namespace CylaNix.Modules.Abundance.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    using PostRequest = CylaNix.App.Network.PostRequest;
    using Deal = CylaNix.Modules.Abundance.Models.Deal;

    class RedeemDeal : CylaNix.ViewModels.Base
    {
        public event EventHandler DealRedeemed;

        Deal currentDeal = null;
        bool loaded = false;
        /// <summary>
        /// Setting a deal also sets the load flag, true for non-null and false for null, and
        /// announces both properties so bound controls update together.
        /// </summary>
        public Deal CurrentDeal 
        {
            get 
            { 
                return currentDeal; 
            }
            set 
            { 
                if (value == null)
                {
                    loaded = false;
                }
                else
                {
                    loaded = true;
                }
                
                currentDeal = value;
                OnPropertyChanged("CurrentDeal");
                OnPropertyChanged("IsLoaded");
            }
        }

        string DealCode = "";
        string RefererCode = "";


        public bool IsLoaded
        { 
            get
            {
                return loaded;
            }
            set
            {
                loaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }

        protected override void OnBeginLoading()
        {
            base.OnBeginLoading();
            // Cleared at the start of every load, so nothing can be redeemed while a new deal is
            // being fetched.
            IsLoaded = false;
        }

        protected override void OnFinishedLoading()
        {
            base.OnFinishedLoading();
        }

        public async void Load(string dealCode)
        {
            OnBeginLoading();

            // Only the first two colon-separated parts are used: "abc:xyz:1" gives DealCode "abc"
            // and RefererCode "xyz". Without a colon, RefererCode keeps its earlier value.
            if (dealCode.Contains(":"))
            {
                var split = dealCode.Split(new char[] { ':' });
                if (split.Length > 1)
                {
                    DealCode = split[0];
                    RefererCode = split[1];
                }
                else
                {
                    DealCode = split[0];
                }
            }
            else
            {
                DealCode = dealCode;
            }

            string Results = "";
            // Results is read only after this Task.Run completes, so it holds data only if
            // DataReceived fired before SendRequest returned.
            await Task.Run(() =>
            {
                using (var request = new PostRequest("/api/v2/crmobjects/abundance_deal/view/by-uuid/" + DealCode, "populate_meta=1"))
                {
                    request.DataReceived += (s, d) => { Results = d.Data; };
                    request.HTTPError += (s, d) => { OnErrorLoading(d); };
                    request.SendRequest();
                }
            });

            // An empty reply leaves CurrentDeal as it was, and IsLoaded stays false from the reset
            // in OnBeginLoading.
            if (!string.IsNullOrEmpty(Results))
            {
                CurrentDeal = JsonConvert.DeserializeObject(Results, typeof(Deal)) as Deal;
            }

            OnFinishedLoading();
        }

        public async Task Redeem()
        {
            string Results = "";
            IsLoading = true;

            await Task.Run(() =>
            {
                // An empty RefererCode still sends the parameter, as "r=".
                using (var request = new PostRequest("/api/v2/crmobjects/abundance_deal/redeem/by-uuid/" + DealCode, "r=" + RefererCode))
                {
                    // The redemption step is posted to the main thread because it changes bound
                    // properties.
                    request.DataReceived += (s, d) => { Results = d.Data; Xamarin.Forms.Device.BeginInvokeOnMainThread(OnDealRedeemed); };
                    request.HTTPError += (s, d) => { OnErrorLoading(d); };
                    request.SendRequest();
                }
            });

            IsLoading = false;
        }

        protected virtual void OnDealRedeemed()
        {
            // The event fires before the codes and deal are cleared, so handlers that run
            // synchronously still see CurrentDeal.
            DealRedeemed?.Invoke(this, new EventArgs());
            DealCode = "";
            RefererCode = "";

            CurrentDeal = null;
        }
    }
}
