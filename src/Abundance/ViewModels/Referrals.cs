/*
 * Loads the user's referral network and shows it as Referral items. Load is async void, so callers
 * cannot await it. It fetches the leads with the user token on a worker thread, then rebuilds
 * ReferralList from them after the await, with OnBeginLoading and OnFinishedLoading around the
 * work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;

namespace Abundance.ViewModels
{
    using GetRequest = Abundance.Network.GetRequest;
    class Referrals : Base
    {
        public ObservableCollection<Referral> ReferralList = new ObservableCollection<Referral>();

        public Referrals()
        {
            Title = "Referrals";
        }

        public async void Load()
        {
            OnBeginLoading();

            // Starts empty, so a failed request leaves nothing to add.
            List<Lead> leads = new List<Lead>();

            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/leads/network", reqParameters))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            // Replaced only when the body is non-empty; the list is read after the
                            // await, so it relies on DataReceived firing before SendRequest
                            // returns.
                            leads = (List<Lead>)JsonConvert.DeserializeObject(e.Data, typeof(List < Lead >));
                        }
                    };

                    webReq.SendRequest();
                }
            });


            // What the load brings replaces the list (empty if the request fails or returns
            // nothing), so two loads that overlap don't show each referral twice.
            ReferralList.Clear();
            foreach (Lead lead in leads)
            {
                // Each lead is wrapped in a Referral for display, keeping the server's order.
                ReferralList.Add(new Referral(lead));
            }

            OnFinishedLoading();
        }
    }
}
