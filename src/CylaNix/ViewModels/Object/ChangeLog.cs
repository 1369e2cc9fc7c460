/*
 * View model that loads the change log of one object and collects its entries in an observable
 * list. The commands reset the page and the list, then call ListObjects. ListObjects posts the
 * object's ID to the change-log URL registered for its type, on a worker thread, and appends each
 * returned entry to Objects. The response is read as a bare JSON array with no total. Neither the
 * page nor the row count is sent with the request.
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
using PostRequest = CylaNix.App.Network.PostRequest;

namespace CylaNix.ViewModels.Object
{
    class ChangeLog : Base
    {
        public ICommand LoadObjects { get; protected set; }

        public ICommand LoadMoreObjects { get; protected set; }

        public ICommand RefreshObjects { get; protected set; }

        /// <summary>
        /// Empty until the first load, which fills it from the registered object's api-change-log
        /// URL; later loads reuse it.
        /// </summary>
        protected string URL;

        /// <summary>
        /// The setter reloads, but the request below carries only the object ID.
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

        /// <summary>
        /// Not assigned anywhere in this class, so it stays 0 and the LoadMoreObjects can-execute
        /// check returns false.
        /// </summary>
        public int Total { get; protected set; }

        public SortedList<string, string> Arguments { get; set; } = new SortedList<string, string>();

        public ObservableCollection<CylaNix.Models.Objects.ChangeLog> Objects
        {
            get { return objects; }
        }

        public ObservableCollection<CylaNix.Models.Objects.ChangeLog> objects = new ObservableCollection<CylaNix.Models.Objects.ChangeLog>();

        /// <summary>
        /// Row template type exposed through ListViewItem; it defaults to the generic ListItem
        /// view.
        /// </summary>
        protected Type listViewItem = typeof(Views.Object.ListItem);
        public Type ListViewItem 
        {
            get { return listViewItem; }
            set { listViewItem = value; } 
        }

        public ChangeLog()
        {

            RefreshObjects = new Command(() =>
            {
                // While this flag is set, LoadMoreObjects stays disabled.
                IsRefreshing = true;
                page = 1;
                Objects.Clear();
                ListObjects();
            });

            LoadObjects = new Command(() =>
            {
                // Same reset as refresh, but without setting the refreshing flag.
                page = 1;
                Objects.Clear();
                ListObjects();
            });

            LoadMoreObjects = new Command(() =>
            {
                Page++;
            }, () => {
                if (IsRefreshing)
                    return false;
                if (Total > 0 && Objects.Count < Total)
                    return true;
                return false;
            });
        }

        protected async void ListObjects()
        {
            // ObjectType must be registered and its urls must contain api-change-log. This lookup
            // runs before the try, so a failure here is not turned into OnErrorLoading.
            if (string.IsNullOrEmpty(URL))
                URL = Runtime.Objects.GetRegisteredObject(ObjectType).urls["api-change-log"];

            OnBeginLoading();

            try
            {
                string Result = "";

                await System.Threading.Tasks.Task.Run(() =>
                {
                    // Sent as the POST data, e.g. id=42 for ObjectID 42.
                    string Query = "id=" + ObjectID;

                    using (PostRequest r = new PostRequest(URL, Query)) {

                        r.DataReceived += (object s, WebRequestResponce d) =>
                        {
                            Result = d.Data;
                        };

                        r.SendRequest();
                    }
                });

                if (!string.IsNullOrEmpty(Result))
                    processResults(Result);

                // Reached only when nothing threw; on failure, OnErrorLoading is raised instead.
                OnFinishedLoading();
            }
            catch (Exception e)
            {
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }
        }

        /// <summary>
        /// The whole response must be a JSON array of entries. A JSON object makes deserialization
        /// throw, and ListObjects reports that as a load error.
        /// </summary>
        protected void processResults(string results)
        {
            List<CylaNix.Models.Objects.ChangeLog> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Objects.ChangeLog>>(results);
            if (list.Count > 0)
                foreach(CylaNix.Models.Objects.ChangeLog l in list)
                    Objects.Add(l);
        }
    }
}
