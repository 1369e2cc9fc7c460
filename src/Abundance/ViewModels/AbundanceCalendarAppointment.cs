using System;
using Abundance.Models;
using Syncfusion.SfSchedule.XForms;

namespace Abundance.ViewModels
{
    /// <summary>
    /// One cell of the appointment calendar: a free slot that can be reserved, or one of the
    /// user's booked appointments. Its subject is a Font Awesome glyph (the calendar draws
    /// subjects in the view model's FAFont): a calendar, or a calendar with a check when booked.
    /// </summary>
    public class AbundanceCalendarAppointment : ScheduleAppointment
    {
        public bool IsBooked { get; }

        /// <summary>
        /// The booked appointment; null for a free slot.
        /// </summary>
        public Appointment AppointmentModel { get; }

        public AbundanceCalendarAppointment(DateTime start, DateTime end)
        {
            Subject = CylaNix.FontAwesome.Calendar;
            StartTime = start;
            EndTime = end;
        }

        public AbundanceCalendarAppointment(Appointment appointment)
        {
            IsBooked = true;
            AppointmentModel = appointment;
            Subject = CylaNix.FontAwesome.CalendarCheck;
            StartTime = appointment.starts_at.Value.ToLocalTime();
            EndTime = appointment.ends_at.Value.ToLocalTime();
        }
    }
}
