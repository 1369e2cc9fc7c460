/*
 * Plain property bags for calendar data with no behaviour of their own: Event describes one
 * calendar entry and Source a colored, typed url, and nothing here links the two or checks any
 * value.
 */
using CylaNix.Models.Calendar;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfSchedule.XForms;

namespace CylaNix.Models.Calendar
{
	public class Event
    {
        public string id { get; set; }
        public string title { get; set; }
        public string color { get; set; }
        public string textColor { get; set; }
        /// <summary>
        /// Start and end stay raw strings; nothing here parses them or checks their format.
        /// </summary>
        public string end { get; set; }
        public string start { get; set; }
        public bool allDay { get; set; }
        public string location { get; set; }
        public int calendar_id { get; set; }
        public string calendar_type { get; set; }
    }

    public class Source
    {
        public string color { get; set; }
        public string textColor { get; set; }
        public string type { get; set; }
		public string url { get; set; }
    }
}
