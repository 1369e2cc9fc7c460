/*
 * Holds the activity list for one ticket and loads it from the API on a background task, reporting
 * progress through the base class's loading events. Load raises BeginLoading, runs LoadActivity,
 * and raises FinishedLoading afterwards even when an error was reported, so listeners must cope
 * with a list that was not refreshed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CylaNix.Network;
using CylaNix.Modules.Ticket.Models;

namespace CylaNix.Modules.Ticket.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    public class Activity : CylaNix.ViewModels.Base
    {
        public List<Models.Activity> ActivityItems{ get { return activityItems; } }
        protected List<Modules.Ticket.Models.Activity> activityItems = new List<Modules.Ticket.Models.Activity>();

        public Activity()
        {
           Title = "Ticket Activity";
        }

        public async void Load(int id)
        {
            IsLoading = true;
            OnBeginLoading();

            try
            {
                await Task.Run(() =>
                {
                    LoadActivity(id);
                });
            }
            catch(Exception e)
            {
                // Exceptions from the request are reported with code 0, and the load still runs to
                // its finish below.
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }

            IsLoading = false;
            OnFinishedLoading();
        }

        protected void LoadActivity(int id)
        {
            using (CylaNix.App.Network.GetRequest api = new CylaNix.App.Network.GetRequest("/api/v1/crmobjects/ticket/activity/" + id.ToString(), ""))
            {
                api.DataReceived += (sender, e) =>
                    {
                    // An empty response keeps the previous list rather than clearing it; otherwise
                    // the whole list is replaced by the deserialized one.
                    if(!string.IsNullOrEmpty(e.Data))
                        activityItems = JsonConvert.DeserializeObject<List<Models.Activity>>(e.Data);
                };
                api.HTTPError += (sender,e) =>
                {
                    OnErrorLoading(e);
                };
                api.SendRequest();
            }
        }
    }
}
