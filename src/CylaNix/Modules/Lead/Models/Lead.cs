/*
 * Holds one lead record as a set of string fields: names, company, email, department, four phone
 * numbers plus fax, a birthdate and two postal addresses. Every setter stores the value and then
 * calls the inherited OnPropertyChanged with the property's name. The constructor tags the object
 * with the "lead" type. Load fetches a stored lead by id through the shared Model.Load and waits
 * for it to return.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Lead.Models
{
	public class Lead : Model
	{
		/// <summary>
		/// Each setter passes a hand-typed name string to OnPropertyChanged. If a property is
		/// renamed without its string, its change notices keep going out under the old name.
		/// </summary>
		private string _first_name;
		public string first_name
		{
			get
			{
				return _first_name;
			}
			set
			{
				// The setter has no equality check, so assigning the same value again still raises
				// the change notice.
				_first_name = value;
				OnPropertyChanged("first_name");
			}
		}

		private string _last_name;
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

		private string _company;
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

		private string _email_address;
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

		private string _department;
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

		/// <summary>
		/// The phone and fax numbers are kept as free text, with no format checks.
		/// </summary>
		private string _phone_home;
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

		private string _phone_cell;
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

		private string _phone_work;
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

		private string _phone_other;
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

		private string _phone_fax;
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

		/// <summary>
		/// The birthdate is kept as a string, not a date, so nothing parses or validates it here;
		/// whatever text is set is stored as is.
		/// </summary>
		private string _birthdate;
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

		/// <summary>
		/// These are the primary address parts; the alt_address_ fields below mirror them one for
		/// one.
		/// </summary>
		private string _primary_address_street;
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

		private string _primary_address_city;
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

		private string _primary_address_state;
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

		private string _primary_address_zip;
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

		private string _primary_address_country;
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

		private string _alt_address_street;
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

		private string _alt_address_city;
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

		private string _alt_address_state;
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

		private string _alt_address_zip;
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

		private string _alt_address_country;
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

		/// <summary>
		/// ObjectType is set after the base constructor has run, so it holds "lead" once
		/// construction ends.
		/// </summary>
		public Lead() : base()
		{
			ObjectType = "lead";
		}

		/// <summary>
		/// Runs Model.Load on a pool thread and blocks the caller on Result until it finishes. A
		/// failure arrives wrapped in an AggregateException, and a null result stays null through
		/// the cast.
		/// </summary>
		public static Lead Load(int id)
		{
			return (Lead)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(Lead), id)).Result;
		}
	}
}
