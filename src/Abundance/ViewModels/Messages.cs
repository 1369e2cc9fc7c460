/*
 * Loads the signed-in user's messages for the inbox screen. Load clears MessageList and fetches
 * the messages with the user token on a worker thread. After the await, it copies the deserialized
 * list into the observable collection, with OnBeginLoading and OnFinishedLoading around the whole
 * step.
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
    public class Messages : Base
    {
        public ObservableCollection<Abundance.Models.Message> MessageList = new ObservableCollection<Abundance.Models.Message>();

        public Messages()
        {
            Title = "Messages";
        }

        public async Task Load()
        {
            OnBeginLoading();

            // Cleared before the request, so the list is empty while loading and stays empty if
            // the request fails or returns nothing.
            MessageList.Clear();
            List<Abundance.Models.Message> messages = new List<Abundance.Models.Message>();

            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/messages", reqParameters))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            messages = (List<Abundance.Models.Message>)JsonConvert.DeserializeObject(e.Data, typeof(List<Abundance.Models.Message>));
                        }
                    };

                    // Results only reach messages if DataReceived fires before SendRequest
                    // returns, since the list is read after the await.
                    webReq.SendRequest();
                }
            });

            // Entries are added after the await, in the order the server sent them.
            foreach (Abundance.Models.Message message in messages)
            {
                MessageList.Add(message);
            }

            OnFinishedLoading();
        }
    }
}
