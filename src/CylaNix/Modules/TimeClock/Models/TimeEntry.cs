/*
 * A bindable time entry record: each setter stores its value and raises a property-changed
 * notification so bound views refresh. The start_date, start_date_sortable and isApprovedText
 * values are computed on read from start and approved, not stored. Setting job_code also copies
 * the job code's id into job_code_id.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Models
{
	public class TimeEntry : CylaNix.Models.Objects.Model
	{
		DateTime _start;
		DateTime? _end;
		string _time_in;
		string _time_out;
		string _total_time;
		string _code;
		int _approved;
		int _ref;
		string _ref_title;
		int _job_code_id;
		JobCode _job_code;
		int _note_count;
		string _clock_in_location;
		string _clock_out_location;
		string _clock_in_address;
		string _clock_out_address;

		public DateTime start {
			get {
				return _start;
			}
			// start_date and start_date_sortable have no setters of their own, so this setter must
			// announce them too, or bound labels keep showing the old date.
			set {
				_start = value;
				OnPropertyChanged("start");
				OnPropertyChanged("start_date");
				OnPropertyChanged("start_date_sortable");
			}
		}

		public string start_date_sortable
		{
			get{
				// The "s" pattern is yyyy-MM-ddTHH:mm:ss with no culture influence, so ordinary
				// string ordering matches chronological ordering.
				return start.ToString("s");
			}
		}

		public string start_date{
			get{
				// The "d" short date pattern follows the current culture, so this text is for
				// display and not for sorting or parsing.
				return start.ToString("d");
			}
		}

		public DateTime? end {
			get {
				return _end;
			}
			set {
				_end = value;
				OnPropertyChanged("end");
			}
		}

		public string code {
			get {
				return _code;
			}
			set {
				_code = value;
				OnPropertyChanged("code");
			}
		}

		public string time_in {
			get {
				return _time_in;
			}
			set {
				_time_in = value;
				OnPropertyChanged("time_in");
			}
		}

		public string time_out {
			get {
				return _time_out;
			}
			set {
				_time_out = value;
				OnPropertyChanged("time_out");
			}
		}

		public int approved {
			get {
				return _approved;
			}
			set {
				_approved = value;
				OnPropertyChanged("approved");
			}
		}

		public string ref_title {
			get {
				return _ref_title;
			}
			set {
				_ref_title = value;
				OnPropertyChanged("ref_title");
			}
		}

		public string total_time {
			get {
				return _total_time;
			}
			set {
				_total_time = value;
				OnPropertyChanged("total_time");
			}
		}

		/// <summary>
		/// Kept out of JSON because it is derived display text; only approved == 1 shows the tick,
		/// and 0 or any other value shows the cross.
		/// </summary>
		[JsonIgnore]
		public string isApprovedText {
			get {
				if (approved == 1) {
					return "✓";
				} else {
					return "✕";
				}
			}
		}

		public int note_count {
			get {
				return _note_count;
			}
			set {
				_note_count = value;
				OnPropertyChanged("note_count");
			}
		}

		public string clock_in_location {
			get {
				return _clock_in_location;
			}
			set {
				_clock_in_location = value;
				OnPropertyChanged("clock_in_location");
			}
		}

		public string clock_out_location {
			get {
				return _clock_out_location;
			}
			set {
				_clock_out_location = value;
				OnPropertyChanged("clock_out_location");
			}
		}

		public string clock_in_address {
			get {
				return _clock_in_address;
			}
			set {
				_clock_in_address = value;
				OnPropertyChanged("clock_in_address");
			}
		}

		public string clock_out_address {
			get {
				return _clock_out_address;
			}
			set {
				_clock_out_address = value;
				OnPropertyChanged("clock_out_address");
			}
		}

		public int job_code_id {
			get {
				return _job_code_id;
			}
			set {
				_job_code_id = value;
				OnPropertyChanged("job_code_id");
			}
		}

		public JobCode job_code {
			get {
				return _job_code;
			}
			set {
				_job_code = value;
				// The id goes straight into the backing field, so no "job_code_id" notification is
				// raised here; assigning null leaves the previous id in place.
				if (value != null) {
					_job_code_id = value.id;
				}
				OnPropertyChanged("job_code");
			}
		}

		public TimeEntry ()
		{
			ObjectType = "time_entry";
		}
	}
}
