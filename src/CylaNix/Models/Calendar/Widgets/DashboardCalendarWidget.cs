/*
 * Fills a week-view schedule on demand. The schedule's data source starts empty and is filled only
 * when its visible dates change. Each change sends one blocking request on a worker thread, then
 * replaces every shown event with the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

using CylaNix.App.Network;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Models.Calendar.Widgets
{
    /// <summary>
    /// Dashboard widget "dashboard-calendar": a schedule of the events of the calendar feed named by the widget's
    /// "url" setting, fetched a whole month at a time for the dates on show.
    /// </summary>
    public class DashboardCalendarWidget : Widget
    {
        public override WidgetContentView Render(SortedList<string, string> options, Objects.Model Object)
        {
            // One Source object is shared by every event this widget makes.
            Source source = new Source { url = options.ContainsKey("url") ? options["url"] : null };
            ScheduledEventList events = new ScheduledEventList();
            SfSchedule schedule = new SfSchedule { ScheduleView = ScheduleView.WeekView, DataSource = events };

            schedule.VisibleDatesChangedEvent += async (sender, e) =>
            {
                // With no "url" option the schedule stays empty.
                if (string.IsNullOrEmpty(source.url))
                    return;

                string Result = "";
                // Built as "start=yyyy-MM-dd&end=yyyy-MM-dd" from the first and last visible
                // dates. It is sent as the request's second argument.
                string range = "start=" + e.visibleDates.First().FirstDayOfMonth().ToString("yyyy-MM-dd") + "&end=" + e.visibleDates.Last().LastDayOfMonth().ToString("yyyy-MM-dd");
                await Task.Run(() =>
                {
                    using (GetRequest r = new GetRequest(source.url, range))
                    {
                        r.DataReceived += (s, d) => { Result = d.Data; };
                        r.SendRequest();
                    }
                });

                // An empty reply leaves the previously shown events in place.
                if (string.IsNullOrEmpty(Result))
                    return;

                // Cleared first so a new range replaces, rather than adds to, the events of the
                // last one.
                events.Clear();
                // A null colour becomes an empty hex string. An event with no end is shown ending
                // at its start.
                events.AddRange(JsonConvert.DeserializeObject<List<Event>>(Result).Select(ev => new ScheduleEvent
                {
                    id = ev.id,
                    calendar_id = ev.calendar_id,
                    calendar_type = ev.calendar_type,
                    Source = source,
                    Subject = ev.title,
                    Location = ev.location,
                    IsAllDay = ev.allDay,
                    Color = Color.FromHex(ev.color ?? ""),
                    TextColor = Color.FromHex(ev.textColor ?? ""),
                    StartTime = DateTime.Parse(ev.start),
                    EndTime = string.IsNullOrEmpty(ev.end) ? DateTime.Parse(ev.start) : DateTime.Parse(ev.end)
                }));
            };

            return new WidgetContentView(schedule);
        }
    }
}
