/*
 * Holds one company record: name, email, three phone numbers, and a primary and an alternate
 * address block, with no billing block like the one Client has. Every setter stores its value and
 * raises a change notice named after the property. The constructor sets the object type "company",
 * and Load fetches one saved company by id, blocking the caller until it arrives. Clients point to
 * a company through their company_id, and the company's client list widget filters on that field.
 */
namespace CylaNix.Modules.Company.Models
{
	/// <summary>
	/// Internal, so only code in this assembly can create or load it.
	/// </summary>
	internal class Company : CylaNix.Models.Objects.Model
	{
		private string _name;

		private string _email_address;

		private string _phone;

		private string _phone_other;

		private string _phone_fax;

		/// <summary>
		/// Primary address block; the map page reads the client's address, not this one.
		/// </summary>
		private string _primary_address_street;

		private string _primary_address_city;

		private string _primary_address_state;

		private string _primary_address_zip;

		private string _primary_address_country;

		/// <summary>
		/// Alternate address block, stored and notified like the primary one.
		/// </summary>
		private string _alt_address_street;

		private string _alt_address_city;

		private string _alt_address_state;

		private string _alt_address_zip;

		private string _alt_address_country;

		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				OnPropertyChanged("name");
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

		public string phone
		{
			get
			{
				return _phone;
			}
			set
			{
				_phone = value;
				OnPropertyChanged("phone");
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

		public Company()
		{
			ObjectType = "company";
		}

		/// <summary>
		/// A null result casts to null, an object of another type throws on the cast, and loader
		/// errors surface wrapped in an AggregateException.
		/// </summary>
		public static Company Load(int id)
		{
			return (Company)global::System.Threading.Tasks.Task.Run(async delegate
			{
				return await CylaNix.Models.Objects.Model.Load(typeof(Company), id);
			}).Result;
		}
	}
}
