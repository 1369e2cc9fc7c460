/*
 * Loads the current user's time entries, from the start of the previous week through today and
 * newest first, into an observable collection. Load rebuilds the filter list, encodes it as
 * bracketed form fields, posts to the time-entry list endpoint and passes the response to
 * ProcessResults, which appends the parsed items.
 */
using System;
using CylaNix.App.Network;
using CylaNix.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using CylaNix.JSONInterfaces;
using CylaNix.Network;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CylaNix.Modules.TimeClock.Models;

namespace CylaNix.Modules.TimeClock.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    public class TimeCard : CylaNix.ViewModels.Base
    {
        /// <summary>
        /// Cleared at the start of each Load, so repeated loads replace the list rather than add to
        /// it.
        /// </summary>
        public ObservableCollection<TimeEntry> TimeEntries = new ObservableCollection<TimeEntry>();

        private List<Filter> Filters = new List<Filter>();

        public TimeCard()
        {
            Title = "My TimeCard";
        }

        public virtual async void Load()
        {
            Filters.Clear();
            TimeEntries.Clear();
            Filters.Add(new Filter()
            {
                property = "owner",
                @operator = "equal",
                value = new string[] { CylaNix.App.Runtime.CurrentUser.id.ToString() }
            });

            // The range starts at the Sunday of the previous week and ends today. For example, on
            // a Wednesday (DayOfWeek 3) it goes back 3 + 7 = 10 days to that Sunday. Dates use
            // the current culture's short format.
            Filters.Add(new Filter()
            {
                property = "start",
                @operator = "between",
                value = new string[] { DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek - 7).ToString("d") + " 00:00:00", DateTime.Now.ToString("d") + " 23:59:59" }
            });

            OnBeginLoading();
            try
            {
                string Result = "";
                string args = "orderBy=start&order=desc&real_values=1";
                // Each filter becomes indexed fields. For example, the owner filter with user id
                // 42 yields
                // "&filters[0][property]=owner&filters[0][operator]=equal&filters[0][value][0]=42".
                // Only the values are URL-encoded.
                if (Filters.Count > 0)
                {
                    int findex = 0;
                    foreach (Filter filter in Filters)
                    {
                        args += "&filters[" + findex + "][property]=" + filter.property;
                        args += "&filters[" + findex + "][operator]=" + filter.@operator;
                        int vindex = 0;
                        foreach (string val in filter.value)
                        {
                            args += "&filters[" + findex + "][value][" + vindex + "]=" + WebUtility.UrlEncode(val);
                            vindex += 1;
                        }
                        findex += 1;
                    }
                }

                await Task.Run(() =>
                {
                    using(var request = new CylaNix.App.Network.PostRequest("/api/v2/crmobjects/time_entry/list", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                if (!String.IsNullOrEmpty(Result)) ProcessResults(Result);
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
            OnFinishedLoading();
        }

        /// <summary>
        /// Parses the response's "items" array into TimeEntry objects and appends them in the order
        /// received, which is start descending as requested. A parse failure throws into Load's
        /// catch and is reported with code 0.
        /// </summary>
        protected void ProcessResults(string results)
        {
            System.Collections.IList timeEntries = (System.Collections.IList)JObject.Parse(results)["items"].ToObject(typeof(List<TimeEntry>));
            if (timeEntries.Count > 0)
                foreach (TimeEntry entry in timeEntries) TimeEntries.Add(entry);
        }
    }
}
