/*
 * Appointment collection that can take many items with a single change event.
 */
using Syncfusion.SfSchedule.XForms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CylaNix.Models.Calendar
{
    public class ScheduledEventList : ScheduleAppointmentCollection
    {
        /// <summary>
        /// Items go straight into Items, which skips the per-add notifications. One Reset follows,
        /// even for an empty sequence, telling listeners to reread the whole list.
        /// </summary>
        public void AddRange(IEnumerable<ScheduleAppointment> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            foreach (ScheduleAppointment item in collection)
                this.Items.Add(item);

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
