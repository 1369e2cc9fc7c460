/*
 * Loads the calendar for the range StartDate to EndDate. One request sends the user token and both
 * dates, and the answer becomes AbundanceCalendarAppointment cells, free blocks first and booked
 * appointments after, in an ObservableCollection the calendar watches. Choosing a cell through
 * SelectedAppointment also fills the two display strings for its start and end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using GetRequest = Abundance.Network.GetRequest;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

namespace Abundance.ViewModels
{
    /// <summary>
    /// View model for the appointment calendar: the free slots and the user's booked appointments
    /// of the visible dates.
    /// </summary>
    public class Appointments : Base
    {
        /// <summary>
        /// The server's answer for a date range: the free blocks and the user's appointments.
        /// </summary>
        class AppointmentsResponse
        {
            /// <summary>
            /// Both lists start empty, so keys missing from the JSON, or no answer at all, leave
            /// nothing to add.
            /// </summary>
            public List<AppointmentBlock> blocks = new List<AppointmentBlock>();
            public List<Appointment> appointments = new List<Appointment>();
        }

        public ObservableCollection<AbundanceCalendarAppointment> AppointmentBlockList = new ObservableCollection<AbundanceCalendarAppointment>();

        public DateTime StartDate { get; set; } = DateTime.Today;
        /// <summary>
        /// The default range spans seven days, today included; both ends are sent as yyyy-MM-dd.
        /// </summary>
        public DateTime EndDate { get; set; } = DateTime.Today.AddDays(6);

        private ScheduleAppointment selectedAppointment;
        public ScheduleAppointment SelectedAppointment
        {
            get { return selectedAppointment; }
            set
            {
                selectedAppointment = value;
                // Expects a non-null appointment. The escaped slash stays a literal slash whatever
                // the culture's date separator; hh and tt give a 12-hour clock, so in an English
                // culture a 14:30 start ends in "@ 02:30 PM".
                this.SelectedStartDate = value.StartTime.ToString("MM\\/dd\\/yyyy @ hh:mm tt");
                this.SelectedEndDate = value.EndTime.ToString("MM\\/dd\\/yyyy @ hh:mm tt");
                this.OnPropertyChanged("SelectedAppointment");
            }
        }

        private string selectedStartDate;
        public string SelectedStartDate
        {
            get { return selectedStartDate; }
            set { selectedStartDate = value; this.OnPropertyChanged("SelectedStartDate"); }
        }

        private string selectedEndDate;
        public string SelectedEndDate
        {
            get { return selectedEndDate; }
            set { selectedEndDate = value; this.OnPropertyChanged("SelectedEndDate"); }
        }

        private Color textColor;
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; this.OnPropertyChanged("TextColor"); }
        }

        /// <summary>
        /// The Font Awesome family, as CylaNix.Views.FALabel picks it per platform.
        /// </summary>
        public string FAFont
        {
            // A new label is created on each read only to get its font family.
            get { return new CylaNix.Views.FALabel().FontFamily; }
        }

        public Appointments(Module module)
        {
            Title = module.name;
            // The module's settings must hold text_color and background_color as hex strings.
            TextColor = Color.FromHex(module.settings["text_color"]);
            BackgroundColor = Color.FromHex(module.settings["background_color"]);
        }

        public async Task Load()
        {
            OnBeginLoading();

            AppointmentsResponse response = new AppointmentsResponse();

            await Task.Run(() =>
            {
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/appointments", "user-token=" + AppConfig.UserToken + "&start=" + StartDate.ToString("yyyy-MM-dd") + "&end=" + EndDate.ToString("yyyy-MM-dd")))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            response = JsonConvert.DeserializeObject<AppointmentsResponse>(e.Data);
                        }
                    };

                    webReq.SendRequest();
                }
            });

            // Clearing after the fetch keeps the old cells shown while the request runs.
            AppointmentBlockList.Clear();
            foreach (AppointmentBlock block in response.blocks)
            {
                // Block times go in as received; booked appointments are converted to local time
                // by their constructor.
                AppointmentBlockList.Add(new AbundanceCalendarAppointment(block.start, block.end));
            }
            foreach (Appointment appointment in response.appointments)
            {
                AppointmentBlockList.Add(new AbundanceCalendarAppointment(appointment));
            }

            OnFinishedLoading();
        }
    }
}
