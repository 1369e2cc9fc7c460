/*
 * Records one redemption of a deal by a user: the two ids, how it was redeemed, the reward's type
 * and amount, and optionally the loaded user and deal objects. Unlike the models around it, it
 * does not derive from Model and raises no change notices, so bound views see only the values
 * present when they bind. Two text properties turn the stored times into local date-and-time
 * strings, and is_shared tells share redemptions from the rest.
 */
using System;

namespace CylaNix.Modules.Abundance.Models
{
    public class DealRedemption
    {
        private int _id;
        private int _abundance_deal_id;
        private int _abundance_user_id;
        private string _redemption_type;
        private string _reward_type;
        private int _reward_amount;
        /// <summary>
        /// Set apart from the ids above; nothing here keeps user or deal matched to
        /// abundance_user_id or abundance_deal_id.
        /// </summary>
        private User _user;
        private Deal _deal;
        private DateTime _created_at;
        private DateTime _updated_at;

        public int id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public int abundance_deal_id
        {
            get { return this._abundance_deal_id; }
            set { this._abundance_deal_id = value; }
        }

        public int abundance_user_id 
        {
            get { return this._abundance_user_id; }
            set { this._abundance_user_id = value; }
        }

        public string redemption_type
        {
            get { return this._redemption_type; }
            set { this._redemption_type = value; }
        }

        public string reward_type
        {
            get { return this._reward_type; }
            set { this._reward_type = value; }
        }

        public int reward_amount
        {
            get { return this._reward_amount; }
            set { this._reward_amount = value; }
        }

        public User user
        {
            get { return this._user; }
            set { this._user = value; }
        }

        public Deal deal
        {
            get { return this._deal; }
            set { this._deal = value; }
        }

        public DateTime created_at 
        {
            get { return this._created_at; }
            set { this._created_at = value; }
        }

        public DateTime updated_at 
        {
            get { return this._updated_at; }
            set { this._updated_at = value; }
        }

        public String created_at_text
        {
            get
            {
                // TimeZone.ToLocalTime returns a value of Local kind unchanged and treats any
                // other kind as UTC. The result joins the culture's short date ("d") and long time
                // ("T") with one space.
                DateTime created_at_local = System.TimeZone.CurrentTimeZone.ToLocalTime(this._created_at);
                return created_at_local.ToString("d") + " " + created_at_local.ToString("T");
            }
        }

        public String updated_at_text
        {
            get
            {
                DateTime updated_at_local = System.TimeZone.CurrentTimeZone.ToLocalTime(this._updated_at);
                return updated_at_local.ToString("d") + " " + updated_at_local.ToString("T");
            }
        }

        public bool is_shared 
        {
            get 
            {
                // Ordinal, case-sensitive match on the exact word "share"; null or any other value
                // gives false.
                if(this.redemption_type == "share")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public DealRedemption()
        {

        }
    }
}
