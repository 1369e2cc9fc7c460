/*
 * Loads a reward from a scanned QR text and redeems it, exposing the reward and a loaded flag for
 * binding. Load stores a reward id and an optional referrer, then posts a view request and
 * deserialises the reply into CurrentReward. Redeem posts the stored ids to the redeem endpoint,
 * with IsLoading set around the request. On success, RewardRedeemed is raised on the main thread,
 * and afterwards both ids and the reward are reset, which turns IsLoaded off again.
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

    class RedeemReward : CylaNix.ViewModels.Base
    {
        public event EventHandler RewardRedeemed;

        Reward currentReward = null;
        bool loaded = false;
        /// <summary>
        /// The load flag is derived from the value: any non-null reward makes IsLoaded true and
        /// null makes it false. Both change notifications are raised so the redeem button binding
        /// refreshes.
        /// </summary>
        public Reward CurrentReward 
        {
            get 
            { 
                return currentReward; 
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
                
                currentReward = value;
                OnPropertyChanged("CurrentReward");
                OnPropertyChanged("IsLoaded");
            }
        }

        string RewardCode = "";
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
            // A new load always disables redemption until a reward has actually arrived.
            IsLoaded = false;
        }

        protected override void OnFinishedLoading()
        {
            base.OnFinishedLoading();
        }

        public async void Load(string rewardCode)
        {
            OnBeginLoading();

            // For "r1:ref9" RewardCode becomes "r1" and RefererCode "ref9"; for "r1:" RefererCode
            // becomes "". A code without a colon leaves RefererCode unchanged.
            if (rewardCode.Contains(":"))
            {
                var split = rewardCode.Split(new char[] { ':' });
                if (split.Length > 1)
                {
                    RewardCode = split[0];
                    RefererCode = split[1];
                }
                else
                {
                    RewardCode = split[0];
                }
            }
            else
            {
                RewardCode = rewardCode;
            }

            string Results = "";
            // The reply is captured in Results by the DataReceived handler, and it is read only
            // after the background work finishes.
            await Task.Run(() =>
            {
                using (var request = new PostRequest("/api/v2/crmobjects/abundance_reward/view/by-uuid/" + RewardCode, "populate_meta=1"))
                {
                    request.DataReceived += (s, d) => { Results = d.Data; };
                    request.HTTPError += (s, d) => { OnErrorLoading(d); };
                    request.SendRequest();
                }
            });

            // If no data was received, CurrentReward is not touched and IsLoaded remains false.
            if (!string.IsNullOrEmpty(Results))
            {
                CurrentReward = JsonConvert.DeserializeObject(Results, typeof(Reward)) as Reward;
            }

            OnFinishedLoading();
        }

		public async Task Redeem()
        {
            string Results = "";
            IsLoading = true;

            await Task.Run(() =>
            {
                using (var request = new PostRequest("/api/v2/crmobjects/abundance_reward/redeem/by-uuid/" + RewardCode, "r=" + RefererCode))
                {
                    // Resetting state changes bound properties, so OnRewardRedeemed is queued on
                    // the main thread and not run on the Task.Run thread.
                    request.DataReceived += (s, d) => { Results = d.Data; Xamarin.Forms.Device.BeginInvokeOnMainThread(OnRewardRedeemed); };
                    request.HTTPError += (s, d) => { OnErrorLoading(d); };
                    request.SendRequest();
                }
            });

            IsLoading = false;
        }

        protected virtual void OnRewardRedeemed()
        {
            // Subscribers are notified first; clearing CurrentReward afterwards also sets IsLoaded
            // to false.
            RewardRedeemed?.Invoke(this, new EventArgs());
            RewardCode = "";
            RefererCode = "";

            CurrentReward = null;
        }
    }
}
