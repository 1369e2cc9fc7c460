/*
 * A reward record as a Model tagged "abundance_reward", with name, description, redemption type
 * and cost, uuid and optional availability and expiry dates. Load fetches one by id and blocks the
 * caller until it completes. Every setter passes its name to OnPropertyChanged, and setting
 * expires_at also announces expires_at_text, which is derived from it.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

using CylaNix.Models.Objects;
using CylaNix.Models.InterfaceBuilder;

namespace CylaNix.Modules.Abundance.Models
{
	using Task = System.Threading.Tasks.Task;
	public class Reward : Model
	{
        public Reward() : base() {
            this.ObjectType = "abundance_reward";
        }

        public static Reward Load(int id) {
            return (Reward)Task.Run(async () => { return (await Model.Load(typeof(Reward), id)); }).Result;
        }

        private string _name;
        public string name { 
            get { return _name; } 
            set {
                _name = value;
                OnPropertyChanged("name");
            }
        }

        private string _description;
        public string description { 
            get { return _description; } 
            set {
                _description = value;
                OnPropertyChanged("description");
            }
        }

        private string _redemption_type;
        public string redemption_type { 
            get { return _redemption_type; } 
            set {
                _redemption_type = value;
                OnPropertyChanged("redemption_type");
            }
        }

        /// <summary>
        /// The cost is a plain int; nothing here limits it or ties it to redemption_type.
        /// </summary>
        private int _redemption_cost;
        public int redemption_cost { 
            get { return _redemption_cost; } 
            set {
                _redemption_cost = value;
                OnPropertyChanged("redemption_cost");
            }
        }

        private string _uuid;
        public string uuid { 
            get { return _uuid; } 
            set {
                _uuid = value;
                OnPropertyChanged("uuid");
            }
        }

        /// <summary>
        /// No text property is derived from available_at, so only available_at itself is announced.
        /// </summary>
        private DateTime? _available_at;
        public DateTime? available_at {
            get { return _available_at; }
            set { 
                _available_at = value;
                OnPropertyChanged("available_at");
            }
        }

        private DateTime? _expires_at;
        public DateTime? expires_at {
            get { return _expires_at; }
            set { 
                _expires_at = value;
                OnPropertyChanged("expires_at");
                OnPropertyChanged("expires_at_text");
            }
        }

        /// <summary>
        /// Yields "Expires: " and the expiry in the current culture's short date format, or an
        /// empty string when expires_at is null.
        /// </summary>
        public string expires_at_text {
            get { 
                if (_expires_at != null && _expires_at.HasValue) {
                    return "Expires: " + _expires_at.Value.ToShortDateString();
                } else {
                    return "";
                }
            }
        }
	}
}
