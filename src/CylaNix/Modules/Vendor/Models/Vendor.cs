/*
 * A vendor record whose contact, phone and two-address fields are all plain strings. Each setter
 * stores its value and raises a property-change notification named after that property, so
 * bindings to the fields update. The constructor tags the instance with the object type "vendor".
 * The static Load fetches a vendor by id through the shared model loader and blocks until it
 * returns.
 */
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Vendor.Models
{
    using Task = System.Threading.Tasks.Task;
    public class Vendor : CylaNix.Models.Objects.Model
    {

        /// <summary>
        /// Every property here follows the same pattern: a private backing field and a setter that
        /// raises the change event on every assignment, even when the value is unchanged.
        /// </summary>
        private string _first_name;
        public string first_name
        {
            get { return this._first_name; }
            set
            {
                this._first_name = value;
                // The notified name must match the property name exactly. String-path bindings
                // such as those used by the list cells would not refresh if it differed.
                this.OnPropertyChanged("first_name");
            }
        }

        private string _last_name;
        public string last_name
        {
            get { return this._last_name; }
            set
            {
                this._last_name = value;
                this.OnPropertyChanged("last_name");
            }
        }

        private string _company;
        public string company
        {
            get { return this._company; }
            set
            {
                this._company = value;
                this.OnPropertyChanged("company");
            }
        }

        private string _email_address;
        public string email_address
        {
            get { return this._email_address; }
            set
            {
                this._email_address = value;
                this.OnPropertyChanged("email_address");
            }
        }

        private string _department;
        public string department
        {
            get { return this._department; }
            set
            {
                this._department = value;
                this.OnPropertyChanged("department");
            }
        }

        /// <summary>
        /// The five phone fields are separate strings with no format check, and any of them may be
        /// null or empty.
        /// </summary>
        private string _phone_home;
        public string phone_home
        {
            get { return this._phone_home; }
            set
            {
                this._phone_home = value;
                this.OnPropertyChanged("phone_home");
            }
        }

        private string _phone_cell;
        public string phone_cell
        {
            get { return this._phone_cell; }
            set
            {
                this._phone_cell = value;
                this.OnPropertyChanged("phone_cell");
            }
        }

        private string _phone_work;
        public string phone_work
        {
            get { return this._phone_work; }
            set
            {
                this._phone_work = value;
                this.OnPropertyChanged("phone_work");
            }
        }

        private string _phone_other;
        public string phone_other
        {
            get { return this._phone_other; }
            set
            {
                this._phone_other = value;
                this.OnPropertyChanged("phone_other");
            }
        }

        private string _phone_fax;
        public string phone_fax
        {
            get { return this._phone_fax; }
            set
            {
                this._phone_fax = value;
                this.OnPropertyChanged("phone_fax");
            }
        }

        /// <summary>
        /// The birthdate is kept as text and never parsed here, so any string is accepted.
        /// </summary>
        private string _birthdate;
        public string birthdate
        {
            get { return this._birthdate; }
            set
            {
                this._birthdate = value;
                this.OnPropertyChanged("birthdate");
            }
        }

        /// <summary>
        /// The primary address is split into street, city, state, zip and country, each a separate
        /// string.
        /// </summary>
        private string _primary_address_street;
        public string primary_address_street
        {
            get { return this._primary_address_street; }
            set
            {
                this._primary_address_street = value;
                this.OnPropertyChanged("primary_address_street");
            }
        }

        private string _primary_address_city;
        public string primary_address_city
        {
            get { return this._primary_address_city; }
            set
            {
                this._primary_address_city = value;
                this.OnPropertyChanged("primary_address_city");
            }
        }

        private string _primary_address_state;
        public string primary_address_state
        {
            get { return this._primary_address_state; }
            set
            {
                this._primary_address_state = value;
                this.OnPropertyChanged("primary_address_state");
            }
        }

        private string _primary_address_zip;
        public string primary_address_zip
        {
            get { return this._primary_address_zip; }
            set
            {
                this._primary_address_zip = value;
                this.OnPropertyChanged("primary_address_zip");
            }
        }

        private string _primary_address_country;
        public string primary_address_country
        {
            get { return this._primary_address_country; }
            set
            {
                this._primary_address_country = value;
                this.OnPropertyChanged("primary_address_country");
            }
        }

        /// <summary>
        /// The alternate address mirrors the primary address field for field, and the two sets are
        /// independent.
        /// </summary>
        private string _alt_address_street;
        public string alt_address_street
        {
            get { return this._alt_address_street; }
            set
            {
                this._alt_address_street = value;
                this.OnPropertyChanged("alt_address_street");
            }
        }

        private string _alt_address_city;
        public string alt_address_city
        {
            get { return this._alt_address_city; }
            set
            {
                this._alt_address_city = value;
                this.OnPropertyChanged("alt_address_city");
            }
        }

        private string _alt_address_state;
        public string alt_address_state
        {
            get { return this._alt_address_state; }
            set
            {
                this._alt_address_state = value;
                this.OnPropertyChanged("alt_address_state");
            }
        }

        private string _alt_address_zip;
        public string alt_address_zip
        {
            get { return this._alt_address_zip; }
            set
            {
                this._alt_address_zip = value;
                this.OnPropertyChanged("alt_address_zip");
            }
        }

        private string _alt_address_country;
        public string alt_address_country
        {
            get { return this._alt_address_country; }
            set
            {
                this._alt_address_country = value;
                this.OnPropertyChanged("alt_address_country");
            }
        }

        /// <summary>
        /// ObjectType ties this model to the "vendor" type that the vendor widgets and navigation
        /// entry also use.
        /// </summary>
        public Vendor()
        {
            this.ObjectType = "vendor";
        }

        /// <summary>
        /// Blocks the calling thread until the shared loader finishes. A failure surfaces from
        /// .Result wrapped in an AggregateException. A null result returns null, and an object of
        /// another type fails the cast.
        /// </summary>
        public static Vendor Load(Int32 id)
        {

            // Running the await inside Task.Run means its continuation does not need the calling
            // thread, which is blocked on .Result.
            return (Vendor)Task.Run(async () =>
            {

                // The vendor type is passed in, so the generic loader knows what to build.
                return await CylaNix.Models.Objects.Model.Load(typeof(Modules.Vendor.Models.Vendor), id);

            }).Result;


        }

    }
}
