/*
 * Extends the schedule control's appointment with an id, a calendar id and type, and a Source. Of
 * the three properties, only the id setter raises a change notification, so a bound view is not
 * told when calendar_id or calendar_type change.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using Syncfusion.SfSchedule.XForms;

namespace CylaNix.Models.Calendar
{
    public class ScheduleEvent : ScheduleAppointment, INotifyPropertyChanged
    {
        private string _id;
        private int _calendar_id;
        private string _calendar_type;

        /// <summary>
        /// A public field rather than a property, so it cannot be a binding target and raises no
        /// notification.
        /// </summary>
        public Source Source;

        public string id
        {
            get { return _id; }
            set
            {
                this._id = value;
                this.OnPropertyChanged("id");
            }
        }

        public int calendar_id
        {
            get { return _calendar_id; }
            set
            {
                this._calendar_id = value;
            }
        }

        public string calendar_type
        {
            get { return _calendar_type; }
            set
            {
                this._calendar_type = value;
            }
        }
    }
}
