/*
 * View model for the main list of one object type. It pages, sorts, searches and filters records
 * from the type's registered list URL and shows them in an observable collection. The constructor
 * reads the default sort from the registered columns and wires the commands. Each command adjusts
 * the page, search text or row count and calls ListObjects. ListObjects posts a form-style query
 * on a worker thread, and ProcessResults turns the total and items into models of the registered
 * class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using CylaNix.App;
using CylaNix.App.Network;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder;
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
    public class List : Base, IList
    {
        public ICommand DoSearchCommand { get; protected set; }
        public ICommand LoadObjects { get; protected set; }

        public ICommand LoadMoreObjects { get; protected set; }

        public ICommand RefreshObjects { get; protected set; }

        /// <summary>
        /// Public so a caller can point the list at another endpoint. When it is empty, the first
        /// load uses the type's api-list URL.
        /// </summary>
        public string URL;

        /// <summary>
        /// Sent as the order parameter. A sort column's sort_order setting replaces it in the
        /// constructor.
        /// </summary>
        private string sort_order = "asc";

        public string SortOrder
        {
            get { return sort_order; }
            set { sort_order = value; OnPropertyChanged("SortOrder"); }
        }

        /// <summary>
        /// Sent as orderBy. It stays empty unless a registered column is marked sort_by.
        /// </summary>
        private string sort_by = "";
        public string SortBy
        {
            get { return sort_by; }
            set { sort_by = value; OnPropertyChanged("SortBy"); }
        }

        private int page = 1;
        /// <summary>
        /// The setter starts a load, so Page++ in LoadMoreObjects fetches the next page.
        /// </summary>
        public int Page
        {
            get { return page; }
            set
            {
                page = value;
                ListObjects();
            }
        }

        /// <summary>
        /// Page size sent as count. A refresh multiplies it for one request and then restores it.
        /// </summary>
        public int RowCount { get; set; } = 25;

        public int Total { get; protected set; }

        private string searchText = "";
        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; OnPropertyChanged("SearchText"); }
        }

        public SortedList<string, string> Arguments { get; set; } = new SortedList<string, string>();

        /// <summary>
        /// Each filter is sent under its own index as property, operator and one value entry per
        /// value.
        /// </summary>
        public List<Filter> Filters { get; set; } = new List<Filter>();

        public ObservableCollection<Models.Objects.Model> Objects { get; set; } = new ObservableCollection<Models.Objects.Model>();

        /// <summary>
        /// Non-zero only during a refresh. It holds the normal page size so that ListObjects can
        /// restore it afterwards.
        /// </summary>
        protected int originalRowCount;

        protected Type listViewItem;
        public Type ListViewItem 
        {
            get { return listViewItem; }
            set { listViewItem = value; }
        }

        public List(string objectType) 
        {
            ObjectType = objectType;
            Title = Runtime.Objects.GetName(ObjectType, true, true);

            // ObjectType must be registered; the row template is taken from its ListViewModel.
            listViewItem = Runtime.Objects.GetRegisteredObject(ObjectType).ListViewModel;

            if (Runtime.Objects.GetColumns(ObjectType) != null)
            {
                // The first column whose sort_by setting is the string "true" supplies the default
                // sort property and, if it has one, the order.
                if (Runtime.Objects.GetColumns(ObjectType).columns.Exists(x => x.settings.ContainsKey("sort_by") && x.settings["sort_by"] == "true"))
                {
                    Column SortColumn = Runtime.Objects.GetColumns(ObjectType).columns.First(x => x.settings.ContainsKey("sort_by") && x.settings["sort_by"] == "true");
                    sort_by = SortColumn.field.property;
                    if(SortColumn.settings.ContainsKey("sort_order"))
                        sort_order = SortColumn.settings["sort_order"];
                }
            }

            RefreshObjects = new Command(() =>
            {
                IsRefreshing = true;
                originalRowCount = RowCount;
                // Example: with 25 rows per page and page 3 loaded, one request asks for 75 rows
                // from page 1. This reloads everything already shown in a single request.
                RowCount = originalRowCount * page;
                page = 1;
                Objects.Clear();
                ListObjects();
            });

            // The command parameter must be the SearchBar itself. Any other object makes the cast
            // yield null, and reading Text then throws.
            DoSearchCommand = new Command<object>((object s) => { DoSearch((s as SearchBar).Text); });

            LoadObjects = new Command(() =>
            {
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
                // Example: a Total of 60 with 50 items shown allows another page. A Total of 0
                // keeps the command disabled.
                if (Total > 0 && Objects.Count < Total)
                    return true;
                return false;
            });
        }

        protected async void ListObjects()
        {
            // A missing registration or api-list key fails here, before the try block.
            if (string.IsNullOrEmpty(URL))
                URL = Runtime.Objects.GetRegisteredObject(ObjectType).urls["api-list"];

            OnBeginLoading();

            try
            {
                string Result = "";

                await System.Threading.Tasks.Task.Run(() =>
                {
                    // Example: name, asc, page 2, 25 rows and search "ab c" give
                    // orderBy=name&order=asc&page=2&count=25&search=ab+c&real_values=1.
                    string Query = "orderBy=" + sort_by + "&order=" + sort_order + "&page=" + page + "&count=" + RowCount + "&search=" + WebUtility.UrlEncode(this.searchText) + "&real_values=1";
                    foreach(string k in Arguments.Keys)
                        Query += "&"+k+"=" + WebUtility.UrlEncode(Arguments[k]);

                    if(Filters.Count > 0)
                    {
                        // Indexes count from 0, so each filter's fields stay grouped. For example,
                        // values a and b give filters[0][value][]=a&filters[0][value][]=b.
                        int i = 0;
                        foreach (Filter f in Filters)
                        {
                            Query += "&filters["+i+"][property]=" + f.property;
                            Query += "&filters["+i+"][operator]=" + f.@operator;
                            foreach(string v in f.value)
                                Query += "&filters["+i+"][value][]=" + WebUtility.UrlEncode(v);

                            i++;
                        }
                    }

                    using (PostRequest r = new PostRequest(URL, Query)) {

                        r.DataReceived += (object s, WebRequestResponce d) =>
                        {
                            Result = d.Data;
                        };

                        // HTTP errors go to the same OnErrorLoading path as exceptions. If no data
                        // arrives, Result stays empty and nothing is parsed.
                        r.HTTPError += (object s, HTTPErrorEventArgs d) => {

                            OnErrorLoading(d);
                        };

                        r.SendRequest();
                    }
                });

                // Cleared before parsing, so LoadMoreObjects can run again once the results are
                // in.
                IsRefreshing = false;

                if (!string.IsNullOrEmpty(Result))
                    ProcessResults(Result);
            }
            catch (Exception e)
            {
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }

            // Runs after success and failure alike. Continuing the example: RowCount 75 over 25
            // gives page 3 and the size goes back to 25. The next LoadMoreObjects then asks for
            // page 4.
            if(originalRowCount > 0)
            {
                if (originalRowCount < RowCount)
                    page = RowCount / originalRowCount; 
                RowCount = originalRowCount;
                originalRowCount = 0;
            }

            OnFinishedLoading();
        }

        private void DoSearch(string s)
        {
            // Sets the field rather than SearchText, so no SearchText change notification is
            // raised.
            searchText = s;
            IsRefreshing = true;
            page = 1;
            Objects.Clear();
            ListObjects();
        }

        /// <summary>
        /// Expects a JSON object with total and items. Items are deserialized into a list of the
        /// concrete class registered for ObjectType, which must derive from Model for the cast
        /// below.
        /// </summary>
        protected void ProcessResults(string results)
        {
            JObject wrapper = JObject.Parse(results);

            Type listType = typeof(List<>).MakeGenericType(Runtime.Objects.GetType(ObjectType));

            Total = wrapper["total"].Value<int>();
            System.Collections.IList list = (System.Collections.IList)wrapper["items"].ToObject(listType);
            // A first page replaces what is shown, so two loads that overlap (a create page's
            // close reloads its list as the list reappears) don't show each row twice.
            if (page == 1)
                Objects.Clear();
            if (list.Count > 0)
                foreach(object o in list)
                    Objects.Add((Models.Objects.Model)o);
        }
    }
}
