/*
 * Saves a review by sending its non-null public properties and meta entries as a URL-encoded form
 * body to the reviews save endpoint, with the user token appended. The request runs on a worker
 * thread, and the result is reported through OnSaved or OnSaveError.
 */
using System;
using System.Net;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Abundance.Network;
using CylaNix.Network;
using Xamarin.Forms;
using System.Reflection;

namespace Abundance.Models
{
	using PostRequest = Abundance.Network.PostRequest;
	public class Review : CylaNix.Modules.Abundance.Models.Review
	{
			/// <summary>
			/// async void: callers cannot await this; completion is signalled through OnSaved or
			/// OnSaveError.
			/// </summary>
			public override async void Save (){

				// These property names are never sent; meta is excluded here because its entries
				// are added individually below.
				List<string> reservedProperties = new List<string>
					{"meta","created_by","object_type","status_name","_meta", "created_at","updated_at", "deleted_at"};

				// Title is sent only when the object type is "task".
				if (ObjectType != "task")
				{
					reservedProperties.Add("title");
				}

				// Reflection on GetType() includes properties of the runtime type, and each value
				// goes through ToString and UrlEncode, so a property holding 5 is sent as Name=5.
				var properties =  GetType().GetProperties().Where(p => p.GetValue(this,null) != null && !reservedProperties.Contains(p.Name)).Select(p => p.Name + "="  + WebUtility.UrlEncode(p.GetValue(this,null).ToString()));
				var args = properties.ToList();

				if (meta != null)
				{
					foreach (string key in meta.Keys)
						{
							// Meta keys go in as they are; only the values are URL-encoded.
							args.Add(key +"="+WebUtility.UrlEncode(meta[key]));
						}
				}

				// The token is appended without encoding.
				args.Add("user-token="+AppConfig.UserToken);

				// Set by the HTTPError handler on the worker thread and read after the await
				// returns.
				bool failed = false;
				try {
					await Task.Run(() =>
					{
						using (PostRequest request = new PostRequest ("/api/v2/mobile/abundance/reviews/save", string.Join ("&", args.ToArray()), false)) {
							request.HTTPError += (object s, HTTPErrorEventArgs e) => { failed = true; OnSaveError(e);};
							request.SendRequest ();
						}
					});
					// Runs after the request returns, unless HTTPError fired.
					if (!failed)
						OnSaved();
				} catch (Exception e) {
					// Exceptions thrown by the request or the task are turned into
					// HTTPErrorEventArgs that carry only the message.
					OnSaveError(new HTTPErrorEventArgs { Message = e.Message });
				}
			}
	}
}
