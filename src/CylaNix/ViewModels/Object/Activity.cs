/*
 * View model that pages through one object's activity records and collects them in an observable
 * list. The three commands reset or advance the page, and each ends in ListObjects. ListObjects
 * builds a GET query, sends it on a worker thread and appends the parsed items to Objects. Setting
 * Page or RowCount reloads at once. The reset commands write the page field directly, so the reset
 * itself starts no extra load. LoadMoreObjects can run only while the server's total is larger
 * than the number of items held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CylaNix.App;
using CylaNix.App.Network;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Models;
using CylaNix.Models.Objects;
using CylaNix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GetRequest = CylaNix.App.Network.GetRequest;

namespace CylaNix.ViewModels.Object
{
    class Activity : Base
    {
        public ICommand LoadObjects { get; protected set; }

        public ICommand LoadMoreObjects { get; protected set; }

        public ICommand RefreshObjects { get; protected set; }

        /// <summary>
        /// Endpoint path. When it is empty, the first load builds it from ObjectType and ObjectID,
        /// and later pages reuse it.
        /// </summary>
        protected string URL;

        /// <summary>
        /// Page number sent to the server, starting at 1. The setter triggers a load, so Page++
        /// fetches the next page.
        /// </summary>
        private int page = 1;
        public int Page 
        {
            get { return page; }
            set
            {
                page = value;
                ListObjects();
            }
        }

        private int rowCount = 25;
        public int RowCount 
        {
            get { return rowCount; }
            set
            {
                rowCount = value;
                ListObjects();
            }
        }

        public int Total { get; protected set; }

        public SortedList<string, string> Arguments { get; set; } = new SortedList<string, string>();

        public ObservableCollection<Models.Objects.Activity> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// The refresh and load commands clear this before fetching page 1. Otherwise each page's
        /// items are appended after the earlier ones.
        /// </summary>
        public ObservableCollection<Models.Objects.Activity> objects = new ObservableCollection<Models.Objects.Activity>();

        /// <summary>
        /// Row template type exposed through ListViewItem; it defaults to ActivityCell.
        /// </summary>
        protected Type listViewItem = typeof(Views.Object.ActivityCell);
        public Type ListViewItem 
        {
            get { return listViewItem; }
            set { listViewItem = value; } 
        }

        public Activity()
        {

            RefreshObjects = new Command(() =>
            {
                // While IsRefreshing is true, the can-execute check below keeps LoadMoreObjects
                // disabled.
                IsRefreshing = true;
                page = 1;
                Objects.Clear();
                ListObjects();
            });

            LoadObjects = new Command(() =>
            {
                page = 1;
                Objects.Clear();
                ListObjects();
            });

            LoadMoreObjects = new Command(() =>
            {
                // Goes through the Page setter, so the increment itself starts the load of the
                // next page.
                Page++;
            }, () => {
                if (IsRefreshing)
                    return false;
                // Example: a Total of 60 with 50 items held allows another page. A Total of 0
                // keeps the command disabled.
                if (Total > 0 && Objects.Count < Total)
                    return true;
                return false;
            });
        }

        /// <summary>
        /// async void, so callers cannot await it. Exceptions inside the try are reported through
        /// OnErrorLoading.
        /// </summary>
        protected async void ListObjects()
        {
            // Example: type "contact" and ID 7 give /api/v2/crmobjects/contact/activity/7.
            if (string.IsNullOrEmpty(URL))
                URL = "/api/v2/crmobjects/" + ObjectType + "/activity/" + ObjectID;

            OnBeginLoading();

            try
            {
                string Result = "";

                await System.Threading.Tasks.Task.Run(() =>
                {
                    // Argument values are appended URL-encoded, in key order of the sorted list.
                    string Query = "?orderBy=date_created&order=asc&page=" + page + "&count=" + rowCount;
                    foreach (string k in Arguments.Keys)
                        Query += "&" + k + "=" + System.Net.WebUtility.UrlEncode(Arguments[k]);

                    // The DataReceived handler copies the response body into Result. Result is
                    // read after the worker finishes, and if it is still empty, nothing is parsed.
                    using (GetRequest r = new GetRequest(URL + Query)) {

                        r.DataReceived += (object s, WebRequestResponce d) =>
                        {
                            Result = d.Data;
                        };

                        r.SendRequest();
                    }
                });

                if (!string.IsNullOrEmpty(Result))
                    processResults(Result);

                // Reached only when nothing threw; on failure, OnErrorLoading is raised instead of
                // OnFinishedLoading.
                OnFinishedLoading();
            }
            catch (Exception e)
            {
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }
        }

        /// <summary>
        /// Expects a JSON object with a numeric total and an items array. The total feeds the
        /// LoadMoreObjects check, and any parse failure propagates to the catch in ListObjects.
        /// </summary>
        protected void processResults(string results)
        {
            JObject wrapper = JObject.Parse(results);

            Total = wrapper["total"].Value<int>();
            List<Models.Objects.Activity> list = wrapper["items"].ToObject<List<Models.Objects.Activity>>();
            if (list.Count > 0)
                foreach (Models.Objects.Activity o in list)
                    Objects.Add(o);
        }
    }
}
