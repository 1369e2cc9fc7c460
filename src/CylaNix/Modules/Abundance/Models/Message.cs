/*
 * A message record as a Model tagged "abundance_message", loaded by id synchronously through
 * Model.Load. Each setter passes its property name to OnPropertyChanged; setting published_at also
 * announces published_at_text, because that text is computed from it.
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
	public class Message : Model
	{
        public Message() : base() {
            this.ObjectType = "abundance_message";
        }
        /// <summary>
        /// Blocks the caller on .Result until the load completes; an object of another type makes
        /// the cast throw.
        /// </summary>
        public static Message Load(int id) {
            return (Message)Task.Run(async () => { return (await Model.Load(typeof(Message), id)); }).Result;
        }

		private string _uuid;
        public string uuid {
            get { return _uuid; }
            set { _uuid = value; OnPropertyChanged("uuid"); }
        }

        private string _message;
        public string message {
            get { return _message; }
            set { _message = value; OnPropertyChanged("message"); }
        }

        private string _recipient_type;
        public string recipient_type {
            get { return _recipient_type; }
            set { _recipient_type = value; OnPropertyChanged("recipient_type"); }
        }

        private int _recipient;
        public int recipient { 
            get { return _recipient; } 
            set {
                _recipient = value;
                OnPropertyChanged("recipient");
            }
        }

        /// <summary>
        /// A new message starts as read (true) until a loaded or assigned value says otherwise.
        /// </summary>
        private bool _is_read = true;
        public bool is_read { 
            get { return _is_read; } 
            set {
                _is_read = value;
                OnPropertyChanged("is_read");
            }
        }

        private DateTime? _published_at;
        public DateTime? published_at { 
            get { return _published_at; } 
            set { 
                _published_at = value;
                OnPropertyChanged("published_at");
                OnPropertyChanged("published_at_text");
            }
        }
        /// <summary>
        /// Returns "Published: " followed by the date in the current culture's short date format,
        /// or an empty string when no date is set; the null check and HasValue test the same
        /// condition.
        /// </summary>
        public string published_at_text {
            get { 
                if (_published_at != null && _published_at.HasValue) {
                    return "Published: " + _published_at.Value.ToShortDateString();
                } else {
                    return "";
                }
            }
        }
	}
}
