// Stand-in for Syncfusion.SfSchedule.XForms (Syncfusion Essential Studio for Xamarin: SfSchedule),
// built from plain Xamarin.Forms views: a week of days listing the appointments of DataSource,
// with Previous/Next buttons; each appointment is a tappable row (its subject and location, then its
// times, or "All day"); its colours are held, not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// Only the week view exists in this stub. Syncfusion's ScheduleView also offers day, work
    /// week, month and timeline views.
    /// </summary>
    public enum ScheduleView { WeekView }

    public enum ViewLayoutOptions { Stacked }

    public class ScheduleAppointment : INotifyPropertyChanged
    {
        private DateTime startTime, endTime;
        private string subject, location;
        private bool isAllDay;
        private Color color, textColor;

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; OnPropertyChanged(nameof(StartTime)); }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; OnPropertyChanged(nameof(EndTime)); }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; OnPropertyChanged(nameof(Subject)); }
        }

        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged(nameof(Location)); }
        }

        public bool IsAllDay
        {
            get { return isAllDay; }
            set { isAllDay = value; OnPropertyChanged(nameof(IsAllDay)); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; OnPropertyChanged(nameof(Color)); }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; OnPropertyChanged(nameof(TextColor)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment>
    {
    }

    public class VisibleDatesChangedEventArgs : EventArgs
    {
        public List<DateTime> visibleDates { get; internal set; }
    }

    public class CellTappedEventArgs : EventArgs
    {
        public object Appointment { get; internal set; }
    }

    public class HeaderStyle : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(HeaderStyle), Color.Default);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(HeaderStyle), Color.Default);
    }

    public class ViewHeaderStyle : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(ViewHeaderStyle), Color.Default);
        public static readonly BindableProperty DayTextColorProperty = BindableProperty.Create("DayTextColor", typeof(Color), typeof(ViewHeaderStyle), Color.Default);
        public static readonly BindableProperty DateTextColorProperty = BindableProperty.Create("DateTextColor", typeof(Color), typeof(ViewHeaderStyle), Color.Default);
        public static readonly BindableProperty CurrentDateTextColorProperty = BindableProperty.Create("CurrentDateTextColor", typeof(Color), typeof(ViewHeaderStyle), Color.Default);
        public static readonly BindableProperty CurrentDayTextColorProperty = BindableProperty.Create("CurrentDayTextColor", typeof(Color), typeof(ViewHeaderStyle), Color.Default);
    }

    public class WeekLabelSettings : BindableObject
    {
        public static readonly BindableProperty TimeLabelColorProperty = BindableProperty.Create("TimeLabelColor", typeof(Color), typeof(WeekLabelSettings), Color.Default);
    }

    public class WeekViewSettings : BindableObject
    {
        public static readonly BindableProperty TimeSlotColorProperty = BindableProperty.Create("TimeSlotColor", typeof(Color), typeof(WeekViewSettings), Color.Default);
        public static readonly BindableProperty NonWorkingHoursTimeSlotColorProperty = BindableProperty.Create("NonWorkingHoursTimeSlotColor", typeof(Color), typeof(WeekViewSettings), Color.Default);

        public WeekLabelSettings WeekLabelSettings { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (WeekLabelSettings != null)
                SetInheritedBindingContext(WeekLabelSettings, BindingContext);
        }
    }

    public class AppointmentStyle : BindableObject
    {
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(AppointmentStyle), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(AppointmentStyle), null);
    }

    public class SfSchedule : ContentView
    {
        private readonly Label week = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand };
        private readonly StackLayout days = new StackLayout();
        private IEnumerable dataSource;
        private DateTime firstDay = StartOfWeek(DateTime.Now);
        private bool shown;
        private HeaderStyle headerStyle;
        private ViewHeaderStyle viewHeaderStyle;
        private WeekViewSettings weekViewSettings;
        private AppointmentStyle appointmentStyle;

        public SfSchedule()
        {
            var previous = new Button { Text = "Previous" };
            previous.Clicked += (s, e) => MoveWeek(-7);
            var next = new Button { Text = "Next" };
            next.Clicked += (s, e) => MoveWeek(7);
            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { previous, week, next } },
                    new ScrollView { Content = days, VerticalOptions = LayoutOptions.FillAndExpand }
                }
            };
            Fill();
        }

        public DateTime MinDisplayDate { get; set; } = DateTime.MinValue;
        public DateTime MaxDisplayDate { get; set; } = DateTime.MaxValue;
        public ScheduleView ScheduleView { get; set; }
        public ViewLayoutOptions AppointmentViewLayout { get; set; }

        public HeaderStyle HeaderStyle { get { return headerStyle; } set { headerStyle = Styled(value); } }
        public ViewHeaderStyle ViewHeaderStyle { get { return viewHeaderStyle; } set { viewHeaderStyle = Styled(value); } }
        public WeekViewSettings WeekViewSettings { get { return weekViewSettings; } set { weekViewSettings = Styled(value); } }
        public AppointmentStyle AppointmentStyle { get { return appointmentStyle; } set { appointmentStyle = Styled(value); } }

        public IEnumerable DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnAppointmentsChanged;
                dataSource = value;
                if (dataSource is INotifyCollectionChanged now)
                    now.CollectionChanged += OnAppointmentsChanged;
                Fill();
            }
        }

        public event EventHandler<VisibleDatesChangedEventArgs> VisibleDatesChangedEvent;
        public event EventHandler<CellTappedEventArgs> CellTapped;

        // The first week is reported once the schedule is placed in a view.
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && !shown)
            {
                shown = true;
                RaiseVisibleDates();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (BindableObject style in new BindableObject[] { headerStyle, viewHeaderStyle, weekViewSettings, appointmentStyle })
            {
                if (style != null)
                    SetInheritedBindingContext(style, BindingContext);
            }
        }

        private T Styled<T>(T style) where T : BindableObject
        {
            if (style != null)
                SetInheritedBindingContext(style, BindingContext);
            return style;
        }

        private static DateTime StartOfWeek(DateTime date)
        {
            // Weeks here always start on Sunday, because DayOfWeek counts from Sunday as zero.
            // Syncfusion's schedule lets FirstDayOfWeek choose the starting day.
            return date.Date.AddDays(-(int)date.DayOfWeek);
        }

        private void MoveWeek(int dayCount)
        {
            DateTime moved = firstDay.AddDays(dayCount);
            if (moved.AddDays(7) <= MinDisplayDate.Date || moved > MaxDisplayDate)
                return;
            firstDay = moved;
            Fill();
            RaiseVisibleDates();
        }

        private void RaiseVisibleDates()
        {
            var dates = Enumerable.Range(0, 7).Select(d => firstDay.AddDays(d)).ToList();
            VisibleDatesChangedEvent?.Invoke(this, new VisibleDatesChangedEventArgs { visibleDates = dates });
        }

        private void OnAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            week.Text = firstDay.ToString("MM/dd/yyyy") + " - " + firstDay.AddDays(6).ToString("MM/dd/yyyy");
            days.Children.Clear();
            // Items that are not ScheduleAppointment are silently dropped here. The Syncfusion
            // control can also show custom objects through an appointment mapping.
            var appointments = (dataSource ?? new object[0]).OfType<ScheduleAppointment>().ToList();
            for (int d = 0; d < 7; d++)
            {
                DateTime day = firstDay.AddDays(d);
                days.Children.Add(new Label { Text = day.ToString("dddd MM/dd"), FontAttributes = FontAttributes.Bold });
                // An appointment is listed only under the day it starts, so one that runs past
                // midnight or spans several days shows once. Syncfusion draws it across each day
                // it covers.
                foreach (ScheduleAppointment appointment in appointments.Where(a => a.StartTime.Date == day).OrderBy(a => a.StartTime))
                {
                    string times = appointment.IsAllDay ? appointment.StartTime.ToString("ddd MM/dd") + " All day" : appointment.StartTime.ToString("ddd MM/dd hh:mm tt") + " - " + appointment.EndTime.ToString("hh:mm tt");
                    var row = new Label { Text = (string.IsNullOrEmpty(appointment.Subject) ? "" : appointment.Subject + " ") + (string.IsNullOrEmpty(appointment.Location) ? "" : "(" + appointment.Location + ") ") + times };
                    var tap = new TapGestureRecognizer();
                    // Only appointment rows raise CellTapped in this stub. Syncfusion raises it
                    // for a tap on any cell, with a null Appointment when the cell is empty.
                    tap.Tapped += (s, e) => CellTapped?.Invoke(this, new CellTappedEventArgs { Appointment = appointment });
                    row.GestureRecognizers.Add(tap);
                    days.Children.Add(row);
                }
            }
        }
    }
}
