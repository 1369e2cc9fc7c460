/*
 * Fetches the deals list without a user token and fills DealList, an ObservableCollection the list
 * view watches.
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
using GetRequest = Abundance.Network.GetRequest;

namespace Abundance.ViewModels
{
    /// <summary>
    /// View model for the list of deals available in the app.
    /// </summary>
    public class Deals : Base
    {
        public ObservableCollection<Deal> DealList = new ObservableCollection<Deal>();

        public Deals()
        {
            Title = "Deals";
        }

        /// <summary>
        /// Awaiting Load lets the caller act once DealList holds the new deals.
        /// </summary>
        public async Task Load()
        {
            OnBeginLoading();

            // Cleared before the request, so the list is empty while the fetch runs.
            DealList.Clear();
            List<Deal> deals = new List<Deal>();

            await Task.Run(() =>
            {
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/deals", ""))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            // Stays an empty list when the server sends nothing, leaving DealList
                            // empty.
                            deals = (List<Deal>)JsonConvert.DeserializeObject(e.Data, typeof(List<Deal>));
                        }
                    };

                    webReq.SendRequest();
                }
            });

            // Items are added one at a time, each raising its own collection change.
            foreach (Deal deal in deals)
            {
                DealList.Add(deal);
            }

            OnFinishedLoading();
        }
    }
}
