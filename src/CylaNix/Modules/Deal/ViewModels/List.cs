/*
 * Builds the list of deal types shown on the deals page and keeps their counts. The constructor
 * walks the keys of the enabled_deals settings and keeps only those mapped to a list page type,
 * then starts a count request. UpdateDealCount posts to the count endpoint on a background task,
 * filtered by client when one is set. ProcessResults then copies each JSON property onto the
 * DealCount of the matching item. Parse and network failures are reported through OnErrorLoading.
 */
using CylaNix.Modules.Deal.Models;
using CylaNix.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using CylaNix.Modules.Deal.Pages;

namespace CylaNix.Modules.Deal.ViewModels
{
    class List : Base
    {
        /// <summary>
        /// Read once per instance when the field is initialised; only its keys are used here.
        /// </summary>
        private SortedList<string, string> dealSettings = App.Runtime.Modules.getSettings("enabled_deals");
		List<DealTypeListItem> dealTypes = new List<DealTypeListItem>();
		int client_id;

		public int ClientId
		{
			get { return client_id; }
			set { client_id = value; }
		}

		public List<DealTypeListItem> DealTypes
		{
			get
			{
				return dealTypes;
			}

			set
			{
				dealTypes = value;
			}
		}

		public List(int client_id = 0)
		{
			this.client_id = client_id;
			this.Title = "Deals";

			// SortedList returns keys in sorted order, so rows appear in key order, for example
			// re_purchase before re_sale.
			foreach (var key in dealSettings.Keys)
			{
				Type type = null;
				switch (key)
				{
					case "re_purchase":
						type = typeof(Pages.REPurchase.List);
						break;
					case "re_sale":
						type = typeof(Pages.RESale.List);
						break;
				}

				// Keys with no page mapping are skipped, so an enabled setting for any other deal
				// type adds no row.
				if (type != null)
				{
					this.dealTypes.Add(new DealTypeListItem
					{
						Type = key,
						Title = App.Runtime.Objects.GetName("deal_" + key),
						PageType = type,
						DealCount = 0
					});
				}
			}

			UpdateDealCount();
		}



        public async void UpdateDealCount()
        {
            try
            {
                // Stays empty when the request fails or the reply has no body, and then no count
                // changes.
                string Result = "";

                await System.Threading.Tasks.Task.Run(() =>
                {
                    String post_data = "";

					// With client_id 0 the body is empty and no client filter is sent; client_id
					// 42 posts "client_id=42".
					if (this.client_id > 0)
					{
						post_data = "client_id=" + this.client_id;
					}

							using (var request = new App.Network.PostRequest("/api/v1/crmobjects/deal/count", post_data))
                    {
                        request.DataReceived += (object s, Network.WebRequestResponce d) =>
                        {
                            Result = d.Data;
                        };

                        request.HTTPError += (object s, Network.HTTPErrorEventArgs d) =>
                        {
                            OnErrorLoading(d);
                        };

                        // Result is filled by the DataReceived handler and is checked only after
                        // this task has finished.
                        request.SendRequest();
                    }
                });

                if (!string.IsNullOrEmpty(Result))
                {
                    this.ProcessResults(Result);
                }
            }
            catch (Exception ex)
            {
                this.OnErrorLoading(new Network.HTTPErrorEventArgs
                {
                    Code = 0,
                    Message = ex.Message
                });
            }
        }

        private void ProcessResults(string result)
        {
            // JObject.Parse throws on malformed JSON; the catch in UpdateDealCount reports that as
            // an error with code 0.
            var results = JObject.Parse(result);

            foreach (var child in results.Children())
            {
                // The children of a JObject are JProperty tokens, each named after a deal type;
                // for example {"re_sale": 3} sets the re_sale item's count to 3, and unknown names
                // are ignored.
                if (child is JContainer)
                {
                    var property = child as JProperty;

                    var dealType = this.dealTypes.Where(x => x.Type == property.Name).FirstOrDefault();

                    if (dealType != null)
                    {
                        // int.Parse throws when the value is not a whole-number string, which also
                        // ends in the catch in UpdateDealCount.
                        dealType.DealCount = int.Parse(property.Value.ToString());
                    }
                }
            }
        }
    }
}
