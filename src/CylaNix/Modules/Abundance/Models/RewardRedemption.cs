/*
 * A plain data record of one reward redemption: the reward and user ids, the redemption type and
 * amount, the linked User and Reward objects, and creation and update times. Unlike the Model
 * classes, it sends no change notifications and has no loader. Its two text properties render the
 * stored times in local time for display.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;


namespace CylaNix.Modules.Abundance.Models
{
	public class RewardRedemption
	{
        public RewardRedemption() {}

        private int _id;
        public int id {
            get { return _id; }
            set { _id = value; }
        }

        private int _abundance_reward_id;
        public int abundance_reward_id {
            get { return _abundance_reward_id; }
            set { _abundance_reward_id = value; }
        }

        private int _abundance_user_id;
        public int abundance_user_id {
            get { return _abundance_user_id; }
            set { _abundance_user_id = value; }
        }

        private string _redemption_type;
        public string redemption_type {
            get { return _redemption_type; }
            set { _redemption_type = value; }
        }

        private int _redemption_amount;
        public int redemption_amount {
            get { return _redemption_amount; }
            set { _redemption_amount = value; }
        }

        private User _user;
        public User user {
            get { return _user; }
            set { _user = value; }
        }

        private Reward _reward;
        public Reward reward {
            get { return _reward; }
            set { _reward = value; }
        }

        private DateTime _created_at;
        public DateTime created_at {
            get { return _created_at; }
            set { _created_at = value; }
        }

        private DateTime _updated_at;
        public DateTime updated_at {
            get { return _updated_at; }
            set { _updated_at = value; }
        }

        public string created_at_text {
            get {
                // TimeZone.ToLocalTime returns a Local-kind value unchanged and otherwise treats
                // it as UTC. The result is formatted as the short date, a space, and the long time
                // in the current culture.
                DateTime local = TimeZone.CurrentTimeZone.ToLocalTime(_created_at);
                return local.ToString("d") + " " + local.ToString("T");
            }
        }

        /// <summary>
        /// Uses the same conversion and format as created_at_text, applied to updated_at.
        /// </summary>
        public string updated_at_text {
            get {
                DateTime local = TimeZone.CurrentTimeZone.ToLocalTime(_updated_at);
                return local.ToString("d") + " " + local.ToString("T");
            }
        }
	}
}
