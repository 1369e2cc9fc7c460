/*
 * Holds one deal: name, description, share link, uuid, and optional times for when it becomes
 * available and when it expires. Setters store the value and raise a change notice, and setting
 * the expiry also refreshes the derived expiry text. The constructor sets the object type for the
 * base model, and Load fetches a saved deal by id, blocking until it arrives.
 */
using CylaNix.Models.Objects;
using System;

namespace CylaNix.Modules.Abundance.Models
{
    public class Deal : Model
    {
        private string _name;
        private string _description;
        /// <summary>
        /// This field is protected and share_url is virtual, so a subclass can change how the link
        /// is read or stored.
        /// </summary>
        protected string _share_url;
        private string _uuid;
        private DateTime? _available_at;
        private DateTime? _expires_at;

        public string name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                this.OnPropertyChanged("name");
            }
        }

        public string description
        {
            get { return this._description; }
            set
            {
                this._description = value;
                this.OnPropertyChanged("description");
            }
        }

        public virtual string share_url
        {
            get { return this._share_url; }
            set
            {
                this._share_url = value;
                this.OnPropertyChanged("share_url");
            }
        }

        public string uuid
        {
            get { return this._uuid; }
            set
            {
                this._uuid = value;
                this.OnPropertyChanged("uuid");
            }
        }

        public DateTime? available_at
        {
            get { return this._available_at; }
            set
            {
                this._available_at = value;
                this.OnPropertyChanged("available_at");
            }
        }

        public DateTime? expires_at
        {
            get { return this._expires_at; }
            set
            {
                this._expires_at = value;
                this.OnPropertyChanged("expires_at");
                // expires_at_text is computed from this field, so bound views need this second
                // notice to redraw it.
                this.OnPropertyChanged("expires_at_text");
            }
        }

        public string expires_at_text
        {
            get
            {
                // Gives the empty string, not null, when no expiry is set. Otherwise it gives the
                // label "Expires: " and the date in the current culture's short form, with no
                // time.
                if(this._expires_at != null)
                {
                    return "Expires: " + ((DateTime)this._expires_at).ToShortDateString();
                }
                else
                {
                    return "";
                }
            }
        }

        public Deal() : base()
        {
            this.ObjectType = "abundance_deal";
        }

        /// <summary>
        /// Same blocking load as the other models: an object of another type throws on the cast,
        /// and loader errors come wrapped in an AggregateException.
        /// </summary>
        public static Deal Load(int id)
        {
            return (Deal)System.Threading.Tasks.Task.Run(async () =>
            {
                return await Model.Load(typeof(Deal), id);
            }).Result;
        }
    }
}
