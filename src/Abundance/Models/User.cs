/*
 * Extends the shared User model with loading state, change-notifying counters and a Refresh that
 * fetches the signed-in user from the server. Refresh raises UserLoading, fetches into a fresh
 * User on a worker thread and copies fields over only when the returned uuid equals
 * AppConfig.UserToken. It then raises UserLoaded, which also passes the unread count to AppConfig
 * and clears IsLoading. Notification preferences are ints that count as on only when they equal 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Abundance.Network;
using CylaNix.Network;
using CylaNix.Modules.Abundance.Models;
using Newtonsoft.Json;

namespace Abundance.Models
{
	using PostRequest = Abundance.Network.PostRequest;
	public class User : CylaNix.Modules.Abundance.Models.User
	{
		public event EventHandler UserLoaded;

		/// <summary>
		/// IsLoading is cleared only after the event and the AppConfig update, so UserLoaded
		/// handlers still see it as true.
		/// </summary>
		protected void OnUserLoaded () 
		{
			UserLoaded?.Invoke(this, new EventArgs());
			AppConfig.OnUpdateNotificationCount (this.unread_notification_count);
			IsLoading = false;
		}

		public event EventHandler UserLoading;

		protected void OnUserLoading()
		{
			// Set before raising the event so that handlers already see the loading state.
			this.IsLoading = true;
			UserLoading?.Invoke(this, new EventArgs());
		}

		private int _unreadNotificationCount;

		public int unread_notification_count
		{
			get{ return _unreadNotificationCount; }
			// Raises a change for both the int and its string form so bindings on either one
			// refresh.
			set {
				_unreadNotificationCount = value; 
				OnPropertyChanged("unread_notification_count");
				OnPropertyChanged("unread_notification_count_string");
			}
		}

		public string unread_notification_count_string
		{
			get { return _unreadNotificationCount.ToString (); }
		}

		private int _unpaid_invoice_count;
		public int unpaid_invoice_count
		{
			get { return _unpaid_invoice_count; }
			set {
				_unpaid_invoice_count = value; 
				OnPropertyChanged("unpaid_invoice_count");
				OnPropertyChanged("unpaid_invoice_count_string");
			}
		}

		public string unpaid_invoice_count_string
		{
			get { return _unpaid_invoice_count.ToString (); }
		}

		public int notify_messages { get; set; }
		public int notify_deals { get; set; }
		public int notify_referrals { get; set; }
		public int notify_appointments { get; set; }
		public int notify_events { get; set; }
		public int notify_invoices { get; set; }

		public Dictionary<string, string> custom_data { get; set; } = new Dictionary<string, string>();
		public UserProfile profile { get; set; }

		/// <summary>
		/// True when the profile holds a value for the key, which then wins over custom_data.
		/// </summary>
		public bool HasCustomData (string key)
		{
			// Checks the profile's custom_data, not this object's, and treats an empty string the
			// same as a missing key, so a value of "" gives false.
			return profile != null && profile.custom_data != null && !string.IsNullOrEmpty (profile.custom_data.ContainsKey (key) ? profile.custom_data[key] : null);
		}

		private bool isLoading;
		public bool IsLoading {
			get { return isLoading; }
			set {
				isLoading = value;
				OnPropertyChanged ("IsLoading");
			}
		}

		/// <summary>
		/// Leaves the notify_ settings and IsLoading unchanged; the counter setters raise their
		/// change notifications.
		/// </summary>
		public void Reset ()
		{
			first_name = "";
			last_name = "";
			email = "";
			id = 0;
			available_points = 0;
			deal_redemptions.Clear ();
			reward_redemptions.Clear ();
			unread_notification_count = 0;
			unpaid_invoice_count = 0;
			uuid = "";
			custom_data = new Dictionary<string, string> ();
			profile = null;
		}

		public async Task Refresh ()
		{
			// With no token, it returns without raising either event.
			if (string.IsNullOrEmpty (AppConfig.UserToken)) {
				return;
			}

			OnUserLoading ();
			// Cleared before the fetch, so bound views show empty lists while loading.
			deal_redemptions.Clear ();
			reward_redemptions.Clear ();

			// Placeholder that remains if no data arrives; the uuid check below then decides
			// whether anything is copied.
			User user = new User ();

			await Task.Run (() => {
				var body = "include_deals=1&include_rewards=1&token="+AppConfig.UserToken;
				using (PostRequest request = new PostRequest ("/api/v2/mobile/abundance/user", body, false)) {
					// Runs on the worker thread and replaces the placeholder with the deserialized
					// response; empty data leaves the placeholder in place.
					request.DataReceived += (object sender, WebRequestResponce e) => {
						if (!string.IsNullOrEmpty (e.Data)) {
							user = (User)JsonConvert.DeserializeObject (e.Data, typeof(User));
						}
					};
					request.SendRequest ();
				}
			});

			// On a mismatch the profile fields keep their previous values, but the redemption
			// lists stay cleared.
			if (user.uuid == AppConfig.UserToken) {
				first_name = user.first_name;
				last_name = user.last_name;
				email = user.email;
				id = user.id;
				available_points = user.available_points;
				notify_appointments = user.notify_appointments;
				notify_deals = user.notify_deals;
				notify_events = user.notify_events;
				notify_invoices = user.notify_invoices;
				notify_messages = user.notify_messages;
				notify_referrals = user.notify_referrals;
				unread_notification_count = user.unread_notification_count;
				unpaid_invoice_count = user.unpaid_invoice_count;
				custom_data = user.custom_data;
				profile = user.profile;
				// Items are added into the existing collections instead of replacing them, so
				// anything holding these collections sees the new items.
				foreach (DealRedemption deal in user.deal_redemptions) {
					deal_redemptions.Add (deal);
				}
				foreach (RewardRedemption reward in user.reward_redemptions) {
					reward_redemptions.Add (reward);
				}
			}

			// Runs whether or not the fields were copied.
			OnUserLoaded ();
		}


		/// <summary>
		/// Unknown names leave the setting at 0 and return false. The "invoice" name reads
		/// notify_invoices, and a stored value such as 2 also counts as off.
		/// </summary>
		public bool ReceivesNotificationFor (string notification)
		{
			int setting = 0;
			switch (notification) {
				case "messages":
					setting = notify_messages;
					break;
				case "deals":
					setting = notify_deals;
					break;
				case "referrals":
					setting = notify_referrals;
					break;
				case "appointments":
					setting = notify_appointments;
					break;
				case "events":
					setting = notify_events;
					break;
				case "invoice":
					setting = notify_invoices;
					break;
			}
			if (setting == 1) {
				return true;
			}
			return false;
		}

	}
}
