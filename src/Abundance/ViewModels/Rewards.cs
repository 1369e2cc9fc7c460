/*
 * Fetches the rewards list and fills RewardList for binding. Load clears the list, requests the
 * rewards on a worker thread, then adds what came back after the await. It returns a Task, so
 * callers can wait until the list is filled.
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
    public class Rewards : Base
    {
        public ObservableCollection<Reward> RewardList = new ObservableCollection<Reward>();

        public Rewards()
        {
            Title = "Rewards";
        }

        public async Task Load()
        {
            OnBeginLoading();

            // Cleared before the request, so the list is empty during loading and stays empty if
            // nothing comes back.
            RewardList.Clear();
            List<Reward> rewards = new List<Reward>();

            await Task.Run(() =>
            {
                // Sent with no parameters, so no user token goes with this request.
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/rewards", ""))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            rewards = (List<Reward>)JsonConvert.DeserializeObject(e.Data, typeof(List<Reward>));
                        }
                    };

                    webReq.SendRequest();
                }
            });

            foreach (Reward reward in rewards)
            {
                RewardList.Add(reward);
            }

            OnFinishedLoading();
        }
    }
}
