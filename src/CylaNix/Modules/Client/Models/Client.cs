/*
 * Holds one client's contact record: names, company, email, five phone numbers, birthdate and
 * three address blocks. Every setter except company_id stores its value and raises a change notice
 * named after the property. The constructor sets the object type "client", which the client
 * widgets and the client list use, and Load fetches one saved client by id, blocking until it
 * arrives. The company's client list widget creates clients through this type with company_id
 * already set, and filters on that field to show one company's clients.
 */
using CylaNix.Models.Objects;

namespace CylaNix.Modules.Client.Models
{
	public class Client : Model
	{
		/// <summary>
		/// Each field backs the public property of the same name without the underscore; no value
		/// is trimmed or checked on the way in.
		/// </summary>
		private string _first_name;

		private string _last_name;

		private string _company;

		private string _email_address;

		private string _department;

		private string _phone_home;

		private string _phone_cell;

		private string _phone_work;

		private string _phone_other;

		private string _phone_fax;

		/// <summary>
		/// Held as text; nothing here parses it or checks that it is a date.
		/// </summary>
		private string _birthdate;

		/// <summary>
		/// Primary address block. The form widget shows a map button only when its street is
		/// non-empty, and the map page joins street, city, state and zip to geocode; the country is
		/// not used there.
		/// </summary>
		private string _primary_address_street;

		private string _primary_address_city;

		private string _primary_address_state;

		private string _primary_address_zip;

		private string _primary_address_country;

		/// <summary>
		/// Alternate address block, stored and notified like the primary one but not read by the
		/// map page.
		/// </summary>
		private string _alt_address_street;

		private string _alt_address_city;

		private string _alt_address_state;

		private string _alt_address_zip;

		private string _alt_address_country;

		/// <summary>
		/// Billing address block; Company has no such block.
		/// </summary>
		private string _billing_address_street;

		private string _billing_address_city;

		private string _billing_address_state;

		private string _billing_address_zip;

		private string _billing_address_country;

		/// <summary>
		/// Id of the linked company record. It is separate from the company text field, and nothing
		/// keeps the two in step.
		/// </summary>
		private int _company_id;

		public string first_name
		{
			get
			{
				return _first_name;
			}
			set
			{
				_first_name = value;
				OnPropertyChanged("first_name");
			}
		}

		public string last_name
		{
			get
			{
				return _last_name;
			}
			set
			{
				_last_name = value;
				OnPropertyChanged("last_name");
			}
		}

		/// <summary>
		/// Setting it raises no change notice, so a bound view does not learn of the change.
		/// </summary>
		public int company_id
		{
			get
			{
				return _company_id;
			}
			set
			{
				_company_id = value;
			}
		}

		public string company
		{
			get
			{
				return _company;
			}
			set
			{
				_company = value;
				OnPropertyChanged("company");
			}
		}

		public string email_address
		{
			get
			{
				return _email_address;
			}
			set
			{
				_email_address = value;
				OnPropertyChanged("email_address");
			}
		}

		public string department
		{
			get
			{
				return _department;
			}
			set
			{
				_department = value;
				OnPropertyChanged("department");
			}
		}

		public string phone_home
		{
			get
			{
				return _phone_home;
			}
			set
			{
				_phone_home = value;
				OnPropertyChanged("phone_home");
			}
		}

		public string phone_cell
		{
			get
			{
				return _phone_cell;
			}
			set
			{
				_phone_cell = value;
				OnPropertyChanged("phone_cell");
			}
		}

		public string phone_work
		{
			get
			{
				return _phone_work;
			}
			set
			{
				_phone_work = value;
				OnPropertyChanged("phone_work");
			}
		}

		public string phone_other
		{
			get
			{
				return _phone_other;
			}
			set
			{
				_phone_other = value;
				OnPropertyChanged("phone_other");
			}
		}

		public string phone_fax
		{
			get
			{
				return _phone_fax;
			}
			set
			{
				_phone_fax = value;
				OnPropertyChanged("phone_fax");
			}
		}

		public string birthdate
		{
			get
			{
				return _birthdate;
			}
			set
			{
				_birthdate = value;
				OnPropertyChanged("birthdate");
			}
		}

		public string primary_address_street
		{
			get
			{
				return _primary_address_street;
			}
			set
			{
				_primary_address_street = value;
				OnPropertyChanged("primary_address_street");
			}
		}

		public string primary_address_city
		{
			get
			{
				return _primary_address_city;
			}
			set
			{
				_primary_address_city = value;
				OnPropertyChanged("primary_address_city");
			}
		}

		public string primary_address_state
		{
			get
			{
				return _primary_address_state;
			}
			set
			{
				_primary_address_state = value;
				OnPropertyChanged("primary_address_state");
			}
		}

		public string primary_address_zip
		{
			get
			{
				return _primary_address_zip;
			}
			set
			{
				_primary_address_zip = value;
				OnPropertyChanged("primary_address_zip");
			}
		}

		public string primary_address_country
		{
			get
			{
				return _primary_address_country;
			}
			set
			{
				_primary_address_country = value;
				OnPropertyChanged("primary_address_country");
			}
		}

		public string alt_address_street
		{
			get
			{
				return _alt_address_street;
			}
			set
			{
				_alt_address_street = value;
				OnPropertyChanged("alt_address_street");
			}
		}

		public string alt_address_city
		{
			get
			{
				return _alt_address_city;
			}
			set
			{
				_alt_address_city = value;
				OnPropertyChanged("alt_address_city");
			}
		}

		public string alt_address_state
		{
			get
			{
				return _alt_address_state;
			}
			set
			{
				_alt_address_state = value;
				OnPropertyChanged("alt_address_state");
			}
		}

		public string alt_address_zip
		{
			get
			{
				return _alt_address_zip;
			}
			set
			{
				_alt_address_zip = value;
				OnPropertyChanged("alt_address_zip");
			}
		}

		public string alt_address_country
		{
			get
			{
				return _alt_address_country;
			}
			set
			{
				_alt_address_country = value;
				OnPropertyChanged("alt_address_country");
			}
		}

		public string billing_address_street
		{
			get
			{
				return _billing_address_street;
			}
			set
			{
				_billing_address_street = value;
				OnPropertyChanged("billing_address_street");
			}
		}

		public string billing_address_city
		{
			get
			{
				return _billing_address_city;
			}
			set
			{
				_billing_address_city = value;
				OnPropertyChanged("billing_address_city");
			}
		}

		public string billing_address_state
		{
			get
			{
				return _billing_address_state;
			}
			set
			{
				_billing_address_state = value;
				OnPropertyChanged("billing_address_state");
			}
		}

		public string billing_address_zip
		{
			get
			{
				return _billing_address_zip;
			}
			set
			{
				_billing_address_zip = value;
				OnPropertyChanged("billing_address_zip");
			}
		}

		public string billing_address_country
		{
			get
			{
				return _billing_address_country;
			}
			set
			{
				_billing_address_country = value;
				OnPropertyChanged("billing_address_country");
			}
		}

		public Client()
		{
			ObjectType = "client";
		}

		/// <summary>
		/// A null result casts to null, an object of another type throws on the cast, and loader
		/// errors surface wrapped in an AggregateException.
		/// </summary>
		public static Client Load(int id)
		{
			return (Client)global::System.Threading.Tasks.Task.Run(async delegate
			{
				return await CylaNix.Models.Objects.Model.Load(typeof(Client), id);
			}).Result;
		}
	}
}
