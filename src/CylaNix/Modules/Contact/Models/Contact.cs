/*
 * Client-side model of a contact record: a flat set of string fields for name, email, department,
 * five phone numbers, birthdate, and a primary and an alternate postal address. Each setter stores
 * the value and then calls OnPropertyChanged with the property's own name, so listeners are told
 * about every assignment. The constructor tags each new instance with the object type "contact".
 * The static Load turns the asynchronous Model.Load into a blocking call that returns a typed
 * Contact.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Contact.Models
{
    using Task = System.Threading.Tasks.Task;
    public class Contact : Model
    {
        /// <summary>
        /// Backing fields for the properties below. Nothing in this class validates or trims them,
        /// so null and empty strings pass through unchanged.
        /// </summary>
        private string _first_name;
        private string _last_name;
        private string _email_address;
        private string _department;
        private string _phone_home;
        private string _phone_cell;
        private string _phone_work;
        private string _phone_other;
        private string _phone_fax;
        private string _birthdate;
        private string _primary_address_street;
        private string _primary_address_city;
        private string _primary_address_state;
        private string _primary_address_zip;
        private string _primary_address_country;
        private string _alt_address_street;
        private string _alt_address_city;
        private string _alt_address_state;
        private string _alt_address_zip;
        private string _alt_address_country;

        /// <summary>
        /// Every setter passes a literal string that matches the property name; renaming a property
        /// without changing that string leaves listeners waiting on the old name.
        /// </summary>
        public string first_name
        {
            get { return _first_name; }
            set { _first_name = value; OnPropertyChanged("first_name"); }
        }

        public string last_name
        {
            get { return _last_name; }
            set { _last_name = value; OnPropertyChanged("last_name"); }
        }

        public string email_address
        {
            get { return _email_address; }
            set { _email_address = value; OnPropertyChanged("email_address"); }
        }

        public string department
        {
            get { return _department; }
            set { _department = value; OnPropertyChanged("department"); }
        }

        /// <summary>
        /// Five separate phone slots: home, cell, work, other and fax. Each one is independent of
        /// the others and may be null.
        /// </summary>
        public string phone_home
        {
            get { return _phone_home; }
            set { _phone_home = value; OnPropertyChanged("phone_home"); }
        }

        public string phone_cell
        {
            get { return _phone_cell; }
            set { _phone_cell = value; OnPropertyChanged("phone_cell"); }
        }

        public string phone_work
        {
            get { return _phone_work; }
            set { _phone_work = value; OnPropertyChanged("phone_work"); }
        }

        public string phone_other
        {
            get { return _phone_other; }
            set { _phone_other = value; OnPropertyChanged("phone_other"); }
        }

        public string phone_fax
        {
            get { return _phone_fax; }
            set { _phone_fax = value; OnPropertyChanged("phone_fax"); }
        }

        /// <summary>
        /// Birthdate is kept as a string and never parsed, so whatever format the caller supplies
        /// is stored as it is.
        /// </summary>
        public string birthdate
        {
            get { return _birthdate; }
            set { _birthdate = value; OnPropertyChanged("birthdate"); }
        }

        /// <summary>
        /// Primary address fields; the alt_address_* group below mirrors them one for one.
        /// </summary>
        public string primary_address_street
        {
            get { return _primary_address_street; }
            set { _primary_address_street = value; OnPropertyChanged("primary_address_street"); }
        }

        public string primary_address_city
        {
            get { return _primary_address_city; }
            set { _primary_address_city = value; OnPropertyChanged("primary_address_city"); }
        }

        public string primary_address_state
        {
            get { return _primary_address_state; }
            set { _primary_address_state = value; OnPropertyChanged("primary_address_state"); }
        }

        public string primary_address_zip
        {
            get { return _primary_address_zip; }
            set { _primary_address_zip = value; OnPropertyChanged("primary_address_zip"); }
        }

        public string primary_address_country
        {
            get { return _primary_address_country; }
            set { _primary_address_country = value; OnPropertyChanged("primary_address_country"); }
        }

        public string alt_address_street
        {
            get { return _alt_address_street; }
            set { _alt_address_street = value; OnPropertyChanged("alt_address_street"); }
        }

        public string alt_address_city
        {
            get { return _alt_address_city; }
            set { _alt_address_city = value; OnPropertyChanged("alt_address_city"); }
        }

        public string alt_address_state
        {
            get { return _alt_address_state; }
            set { _alt_address_state = value; OnPropertyChanged("alt_address_state"); }
        }

        public string alt_address_zip
        {
            get { return _alt_address_zip; }
            set { _alt_address_zip = value; OnPropertyChanged("alt_address_zip"); }
        }

        public string alt_address_country
        {
            get { return _alt_address_country; }
            set { _alt_address_country = value; OnPropertyChanged("alt_address_country"); }
        }

        /// <summary>
        /// ObjectType is set here rather than passed in, so every Contact created with new carries
        /// the type "contact".
        /// </summary>
        public Contact()
        {
            ObjectType = "contact";
        }

        /// <summary>
        /// Runs Model.Load on a thread-pool task and blocks on Result, so the caller waits until
        /// loading ends. A failure surfaces as an AggregateException, and a loaded object that is
        /// not a Contact makes the cast throw InvalidCastException. A null result casts to null.
        /// </summary>
        public static Contact Load(int id)
        {
            return (Contact)Task.Run<Model>(async () => await Model.Load(typeof(Contact), id)).Result;
        }
    }
}
