/*
 * A view model that loads the activity history of one time entry. Load raises the begin event,
 * then runs a GET on a background task against a path built from the entry's id. Any response body
 * is parsed, and each activity in its "items" array is appended to Objects. The finished event is
 * raised last. HTTP errors and exceptions are passed to OnErrorLoading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using System.Threading.Tasks;
using CylaNix.Interfaces;

using CylaNix.Models;


using CylaNix.App;
using CylaNix.App.Network;

using CylaNix.Modules.TimeClock.Models;

namespace CylaNix.Modules.TimeClock.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    class TimeEntryDetail : CylaNix.ViewModels.Base
    {
        public CylaNix.Modules.TimeClock.Models.TimeEntry Entry { get; protected set; }


        public ObservableCollection<CylaNix.Models.Objects.Activity> Objects
        {
            get
            {
                return this.objects;
            }
        }
        /// <summary>
        /// Public backing field; Objects returns this same instance, so changes through either one
        /// are shared.
        /// </summary>
        public ObservableCollection<CylaNix.Models.Objects.Activity> objects = new ObservableCollection<CylaNix.Models.Objects.Activity>();

        public TimeEntryDetail(CylaNix.Modules.TimeClock.Models.TimeEntry entry)
        {
            this.Entry = entry;
        }

        /// <summary>
        /// Async void: callers cannot await it, so they learn that it has finished from the
        /// FinishedLoading event.
        /// </summary>
        public virtual async void Load()
        {
            this.OnBeginLoading();

            try
            {
                var result = "";

                await Task.Run(() =>
                {
                    // Asks for activity sorted by date ascending. The request is disposed when the
                    // task body ends.
                    using (var request = new CylaNix.App.Network.GetRequest("/api/v2/crmobjects/time_entry/activity/" + this.Entry.id, "orderBy=date&order=asc"))
                    {
                        request.DataReceived += (object s, CylaNix.Network.WebRequestResponce d) =>
                        {
                            result = d.Data;
                        };

                        request.HTTPError += (object s, CylaNix.Network.HTTPErrorEventArgs d) =>
                        {
                            this.OnErrorLoading(d);
                        };

                        request.SendRequest();
                    }
                });

                // Only data set in DataReceived before the task finished is seen here. An empty
                // result means there is nothing to parse.
                if (!string.IsNullOrEmpty(result))
                {
                    this.ProcessResults(result);
                }
            }
            catch (Exception exc)
            {
                // Code 0 marks a failure that has no HTTP status, including parse errors from
                // ProcessResults.
                OnErrorLoading(new CylaNix.Network.HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = exc.Message
                });
            }


            // Reached on success, HTTP error and exception alike, because the catch block does not
            // rethrow.
            this.OnFinishedLoading();
        }

        /// <summary>
        /// Expects a JSON object with an "items" array. If "items" is missing, the null lookup
        /// throws, and Load catches that.
        /// </summary>
        private void ProcessResults(string results)
        {
            var jResult = Newtonsoft.Json.Linq.JObject.Parse(results);

            var objects = jResult["items"].ToObject<List<CylaNix.Models.Objects.Activity>>();

            // Objects is not cleared first, so each call appends to the items already there.
            if (objects.Count > 0)
            {
                foreach (CylaNix.Models.Objects.Activity obj in objects)
                {
                    this.Objects.Add(obj);
                }
            }
        }
    }
}
