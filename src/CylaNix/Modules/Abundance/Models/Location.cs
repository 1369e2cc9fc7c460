/*
 * Holds a location record as a Model tagged "abundance_location": name, contact details, postal
 * address, coordinates and opening hours. Load fetches one by id through the shared async
 * Model.Load and blocks until it finishes. The string properties pass their own names to
 * OnPropertyChanged when set, while latitude, longitude and the hours list do not.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;

using CylaNix.Models.Objects;
using CylaNix.Models.InterfaceBuilder;

namespace CylaNix.Modules.Abundance.Models
{
	using Task = System.Threading.Tasks.Task;
	public class Location : Model
	{
        public Location() : base() {
            this.ObjectType = "abundance_location";
        }
        /// <summary>
        /// Waits on .Result, so the calling thread blocks until the load finishes and a failure
        /// surfaces as an AggregateException; the cast throws if the loaded object is not a
        /// Location, while null passes through.
        /// </summary>
        public static Location Load(int id) {
            return (Location)Task.Run(async () => { return (await Model.Load(typeof(Location), id)); }).Result;
        }

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("name"); }
        }

        private string _email_address;
        public string email_address
        {
            get { return _email_address; }
            set { _email_address = value; OnPropertyChanged("email_address"); }
        }

        private string _phone;
        public string phone
        {
            get { return _phone; }
            set { _phone = value; OnPropertyChanged("phone"); }
        }

        private string _phone_fax;
        public string phone_fax
        {
            get { return _phone_fax; }
            set { _phone_fax = value; OnPropertyChanged("phone_fax"); }
        }

        private string _primary_address_street;
        public string primary_address_street
        {
            get { return _primary_address_street; }
            set { _primary_address_street = value; OnPropertyChanged("primary_address_street"); }
        }

        private string _primary_address_city;
        public string primary_address_city
        {
            get { return _primary_address_city; }
            set { _primary_address_city = value; OnPropertyChanged("primary_address_city"); }
        }

        private string _primary_address_state;
        public string primary_address_state
        {
            get { return _primary_address_state; }
            set { _primary_address_state = value; OnPropertyChanged("primary_address_state"); }
        }

        private string _primary_address_zip;
        public string primary_address_zip
        {
            get { return _primary_address_zip; }
            set { _primary_address_zip = value; OnPropertyChanged("primary_address_zip"); }
        }

        private string _primary_address_country;
        public string primary_address_country
        {
            get { return _primary_address_country; }
            set { _primary_address_country = value; OnPropertyChanged("primary_address_country"); }
        }

        /// <summary>
        /// Unlike the string properties, these coordinate setters do not call OnPropertyChanged.
        /// </summary>
        private double _latitude;
        public double latitude { 
            get { return _latitude; }
            set { _latitude = value; }
        }

        private double _longitude;
        public double longitude { 
            get { return _longitude; }
            set { _longitude = value; }
        }

        /// <summary>
        /// A public field, not a property, starting as an empty list so it is not null unless
        /// replaced; adding entries calls no OnPropertyChanged.
        /// </summary>
        public List<LocationHours> hours = new List<LocationHours>();
    }

    /// <summary>
    /// One day's opening window for a Location: a day number with its name and the open and close
    /// times, all as plain public fields.
    /// </summary>
    public class LocationHours
    {
        public int day;
        public string day_name;
        public DateTime open;
        public DateTime close; 
    }
}
