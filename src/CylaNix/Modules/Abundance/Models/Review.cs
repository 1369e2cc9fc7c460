/*
 * A review record as a Model tagged "abundance_review": an integer rating, a description and a
 * uuid, each setter passing its name to OnPropertyChanged. Load fetches one by id and blocks the
 * caller until done.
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
	public class Review : Model
	{
        public Review() : base() {
            this.ObjectType = "abundance_review";
        }

        public static Review Load(int id) {
            return (Review)Task.Run(async () => { return (await Model.Load(typeof(Review), id)); }).Result;
        }

        /// <summary>
        /// The rating is a plain int with no range check here; any value is stored and announced.
        /// </summary>
        private int _rating;
        public int rating { 
            get { return _rating; } 
            set {
                _rating = value;
                OnPropertyChanged("rating");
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

        private string _uuid;
        public string uuid { 
            get { return _uuid; } 
            set {
                _uuid = value;
                OnPropertyChanged("uuid");
            }
        }
	}
}
