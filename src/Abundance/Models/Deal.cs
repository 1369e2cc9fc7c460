/*
 * Overrides the shared deal model so that its share link carries the registered user's token as an
 * r parameter.
 */
using Abundance.Network;
using Newtonsoft.Json;

namespace Abundance.Models
{
    public class Deal : CylaNix.Modules.Abundance.Models.Deal
    {
        public override string share_url {
            get {
                if (AppConfig.IsUserRegistered())
                {
                    // '?r=' is appended even if the link already has a query, e.g. link x with
                    // token T gives x?r=T; unregistered users get x unchanged.
                    return this._share_url + "?r=" + AppConfig.UserToken;
                }
                return this._share_url;
            }
            set { this._share_url = value;  this.OnPropertyChanged("share_url"); }
        }
    }
}
