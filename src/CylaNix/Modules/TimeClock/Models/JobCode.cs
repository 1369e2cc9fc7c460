/*
 * A bindable job code whose setters raise change notifications, plus a plain pivot type holding
 * user link fields and a default flag.
 */
using CylaNix.Models.Objects;
namespace CylaNix.Modules.TimeClock.Models
{
	public class JobCode:Model
	{
		string _code;
		string _description;

		public string code {
			get {
				return _code;
			}
			set {
				_code = value;
				OnPropertyChanged("code");
			}
		}

		public string title{
			get{
				// Example: code "A1" and description "Labor" give "A1 - Labor"; a null part is
				// concatenated as empty text.
				return _code + " - " + _description;
			}
		}

		public string description {
			get {
				return _description;
			}
			set {
				_description = value;
				OnPropertyChanged("description");
			}
		}

		public JobCodePivot pivot { get; set; }
	}

	public class JobCodePivot
	{
		public int user_id { get; set; }
		public int job_code_id { get; set; }
		public int is_default { get; set; }
	}
}
