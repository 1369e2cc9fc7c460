/*
 * Keeps a time-clock dashboard in step with the server. It tracks the current work entry, lunch
 * entry and log-time entry, plus the device's latest position and address. Load posts to the
 * status endpoint and raises state events from the entries it gets back. The three public action
 * methods toggle work, lunch and log time by posting to matching endpoints and raising the
 * resulting events. Every action first needs a fresh location fix; if none has arrived since the
 * last UpdateLocation call, the action subscribes to LocationUpdated, requests a fix and runs
 * again once the fix lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CylaNix.App;
using CylaNix.App.Network;
using CylaNix.JSONInterfaces.TimeClock;
using CylaNix.Models;
using CylaNix.Models.Objects;
using CylaNix.Modules.TimeClock.Models;
using CylaNix.Network;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;

namespace CylaNix.Modules.TimeClock.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    using Status = CylaNix.JSONInterfaces.TimeClock.Status;
    /// <summary>
    /// MyEntry, LunchEntry and LogEntry raise no property-change notifications. Their changes are
    /// announced only through the ClockedIn, BeginLunch and similar events, so views follow those
    /// events rather than the properties.
    /// </summary>
    class DashboardWidget : CylaNix.ViewModels.Base
    {
        /// <summary>
        /// Module settings for "timeclock", read once in the constructor. Only the "enable-lunch"
        /// and "enable-log-time" keys are consulted, each compared to the string "1".
        /// </summary>
        System.Collections.Generic.SortedList<string, string> Settings;

        /// <summary>
        /// The open or last-returned work entry. An entry with no end value means clocked in. It is
        /// null when clocked out and also while at lunch, because starting lunch clears it.
        /// </summary>
        public TimeEntry MyEntry
        {
            get;
            private set;
        }

        /// <summary>
        /// The lunch entry in progress. It is cleared after lunch ends, at clock-in and at
        /// clock-out. While it is non-null, clocking in or out is refused.
        /// </summary>
        public TimeEntry LunchEntry
        {
            get;
            private set;
        }

        /// <summary>
        /// The log-time entry, which runs alongside an open work entry. It is set by Load or
        /// DoStartLogTime and cleared when logging ends, at clock in or out, and at lunch start.
        /// </summary>
        public TimeEntry LogEntry
        {
            get;
            private set;
        }

        private bool clockInEnabled;
        public bool ClockInEnabled
        {
            get { return clockInEnabled; }
            set { clockInEnabled = value; OnPropertyChanged("ClockInEnabled"); }
        }

        private bool lunchEnabled;
        public bool LunchEnabled
        {
            get { return lunchEnabled; }
            set
            {
                lunchEnabled = value;
                OnPropertyChanged("LunchEnabled");
            }

        }

        private bool logToEnabled;
        public bool LogToEnabled
        {
            get { return logToEnabled; }
            set
            {
                logToEnabled = value;
                OnPropertyChanged("LogToEnabled");
            }
        }

        /// <summary>
        /// The object that time is logged against. DoStartLogTime refuses to run while it is null,
        /// and sends its object type and id as ref_type and ref.
        /// </summary>
        public Model LogToObject
        {
            get;
            set;
        }

        private string note;
        public string Note
        {
            get { return note; }
            set { note = value; OnPropertyChanged("Note"); }
        }

        /// <summary>
        /// Job code sent with clock-in, end-lunch and end-log-time requests, but only when it is
        /// greater than zero; 0 or a negative value leaves the field out.
        /// </summary>
        private int job_code_id;
        public int JobCodeId
        {
            get { return job_code_id; }
            set { job_code_id = value; OnPropertyChanged("JobCodeId"); }
        }

        /// <summary>
        /// Turns each new position into a street address for the address field sent with every
        /// action.
        /// </summary>
        Geocoder geoCoder;
        public string CurrentAddress
        {
            get; private set;
        }
        /// <summary>
        /// Last position from the location manager. Its latitude and longitude are sent with every
        /// action as the location parameter.
        /// </summary>
        Position currentPosition;

        /// <summary>
        /// True once a fix has arrived and been geocoded since the last UpdateLocation call. The
        /// three action methods check it before posting.
        /// </summary>
        public bool HasLocationBeenUpdated { get; private set; }

        #region Event Handling

        /// <summary>
        /// LocationUpdated also drives the deferred actions, which subscribe to it while they wait
        /// for a fix.
        /// </summary>
        public event EventHandler LocationUpdating;
        public event EventHandler LocationUpdated;

        /// <summary>
        /// The Begin...Action events fire only when an action has to wait for a location fix, not
        /// when it posts straight away.
        /// </summary>
        public event EventHandler BeginClockInOutAction;
        public event EventHandler<TimeEntryEventArgs> ClockedIn;
        public event EventHandler<TimeEntryEventArgs> ClockedOut;

        public event EventHandler BeginLunchAction;
        public event EventHandler<TimeEntryEventArgs> BeginLunch;
        public event EventHandler<TimeEntryEventArgs> FinishLunch;

        public event EventHandler BeginLogToAction;
        public event EventHandler<TimeEntryEventArgs> BeginLogTime;
        public event EventHandler<TimeEntryEventArgs> FinishLogTime;

        #endregion

        /// <summary>
        /// Sets the three enable flags from the clock-in-out gate and the module settings. It then
        /// hooks the app-wide location manager, so every fix updates the position and address of
        /// this instance.
        /// </summary>
        public DashboardWidget()
        {
            if (CylaNix.App.Gate.Allows("clock-in-out"))
                ClockInEnabled = true;

            // SortedList's indexer throws KeyNotFoundException for a missing key, so both keys
            // read below must exist in the timeclock settings.
            Settings = CylaNix.App.Runtime.Modules.getSettings("timeclock");

            if (Settings["enable-lunch"] == "1")
                LunchEnabled = true;

            if (Settings["enable-log-time"] == "1")
                LogToEnabled = true;

            geoCoder = new Geocoder();
            // The geocoder call is awaited, so HasLocationBeenUpdated and LocationUpdated follow
            // only after an address or a fallback string has been set.
            CylaNix.App.Runtime.locationManager.LocationUpdated += async (sender, e) =>
            {
                var loc = (Location)e.Location;
                currentPosition = new Position(loc.Latitude, loc.Longitude);
                try
                {
                    var possibleAddresses = await geoCoder.GetAddressesForPositionAsync(currentPosition);
                    // Uses the first candidate address and joins its lines with ", ". With no
                    // candidates, or if the geocoder throws, the address falls back to the raw
                    // coordinates, such as "(12.5,-3.25)".
                    if (possibleAddresses.Any())
                        CurrentAddress = possibleAddresses.First().Replace(Environment.NewLine, ", ");
                    else
                        CurrentAddress = "(" + currentPosition.Latitude.ToString() + "," + currentPosition.Longitude.ToString() + ")";
                }
                catch (Exception)
                {
                    CurrentAddress = "(" + currentPosition.Latitude.ToString() + "," + currentPosition.Longitude.ToString() + ")";
                }

                // The flag must be set before the event is raised. The deferred action handlers
                // rerun their action from inside this event, and would otherwise subscribe again
                // and request another fix.
                HasLocationBeenUpdated = true;
                OnLocationUpdated();
            };
        }

        /// <summary>
        /// Fetches the current clock status, raises the events that match it, then requests a fresh
        /// location fix. Because it is async void, callers cannot await it; completion is signalled
        /// only through OnFinishedLoading.
        /// </summary>
        public virtual async void Load()
        {
            OnBeginLoading();

            try
            {
                // Filled by the DataReceived handler. If it is still empty after the request,
                // every entry is left as it was and no state events are raised.
                string Result = "";
                await Task.Run(() =>
                {
                    using(var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/status", ""))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });
                if (!string.IsNullOrEmpty(Result))
                {
                    var status = JsonConvert.DeserializeObject<Status>(Result);
                    // An open work entry (no end) raises ClockedIn; a closed one is stored but
                    // raises nothing.
                    if (status.timeEntry != null)
                    {
                        MyEntry = status.timeEntry;
                        if (!MyEntry.end.HasValue) OnClockedIn(MyEntry);
                    }
                    else
                    {
                        MyEntry = null;
                        // No work entry and no lunch entry means clocked out, and ClockedOut then
                        // carries a null entry because MyEntry was just cleared. With a lunch
                        // entry, a missing work entry is expected, since starting lunch clears it.
                        if (status.lunchEntry == null) OnClockedOut(MyEntry);
                    }

                    if (status.lunchEntry != null)
                    {
                        LunchEntry = status.lunchEntry;
                        if (!LunchEntry.end.HasValue) OnBeginLunch(LunchEntry);
                    }
                    else
                    {
                        // FinishLunch fires only on the change from a locally known lunch to none,
                        // passing the previous lunch entry before it is dropped.
                        if (LunchEntry != null) OnFinishLunch(LunchEntry);
                        LunchEntry = null;
                    }

                    if (status.logEntry != null)
                    {
                        LogEntry = status.logEntry;
                        if (!LogEntry.end.HasValue) OnBeginLogTime(LogEntry);
                    }
                    else
                    {
                        if (LogEntry != null) OnFinishLogTime(LogEntry);
                        // Once no log entry is active, the clocked-in state is raised again for an
                        // open work entry so the UI returns from logging to plain working.
                        if (MyEntry != null && !MyEntry.end.HasValue) OnClockedIn(MyEntry);
                        LogEntry = null;
                    }
                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }

            // Requesting a new fix resets HasLocationBeenUpdated, so any action taken right after
            // Load waits for this fix.
            UpdateLocation();

            OnFinishedLoading();
        }

        #region ClockIn/Out Handling

        /// <summary>
        /// Toggles the work state: clocks out when an open work entry exists, otherwise clocks in.
        /// Without a fix since the last UpdateLocation, it defers through the event-handler
        /// overload below.
        /// </summary>
        public void DoClockInOutAction()
        {
            if (!HasLocationBeenUpdated)
            {
                OnBeginClockInOutAction();
                LocationUpdated += DoClockInOutAction;
                UpdateLocation();
            }
            else
            {
                if (MyEntry != null && !MyEntry.end.HasValue) DoClockOut(); else DoClockIn();
            }
        }

        /// <summary>
        /// One-shot handler: it removes itself before running again, so each deferred request runs
        /// the action once. By then HasLocationBeenUpdated is true, so the rerun goes straight to
        /// clocking in or out.
        /// </summary>
        void DoClockInOutAction(object sender, EventArgs e)
        {
            LocationUpdated -= DoClockInOutAction;
            DoClockInOutAction();
        }

        /// <summary>
        /// Posts the note, address and position to clock-out. On a response it raises ClockedOut if
        /// the returned entry is closed, then clears all three entries.
        /// </summary>
        async void DoClockOut()
        {
            // Clocking out is refused while a lunch entry is held; the lunch has to be ended
            // first.
            if (LunchEntry != null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to clock out: Currently at lunch"
                });
                return;
            }

            try
            {
                string Result = "";

                await Task.Run(() =>
                {
                    // The position is sent as "(lat, lon)" and URL-encoded. For example, 12.5 and
                    // -3.25 give "(12.5, -3.25)" before encoding, and the number text follows the
                    // current culture.
                    string args = "notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");
                    using (var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/clock-out", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });
                // The note is cleared after every completed request, even when the response is
                // empty.
                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    MyEntry = JsonConvert.DeserializeObject<TimeEntry>(Result);
                    // The entries are cleared after the event, so ClockedOut handlers can still
                    // read the state from before clock-out.
                    if (MyEntry.end.HasValue) OnClockedOut(MyEntry);
                    MyEntry = null;
                    LunchEntry = null;
                    LogEntry = null;
                }
                else
                {
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });
                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        /// <summary>
        /// Posts to clock-in with the optional job code. On success the returned entry becomes
        /// MyEntry and any lunch or log entry is dropped; an empty response leaves MyEntry null.
        /// </summary>
        private async void DoClockIn()
        {
            if (LunchEntry != null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to clock in: Currently at lunch"
                });
                return;
            }

            try
            {
                string Result = "";
                await Task.Run(() =>
                {
                    string args = "notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");
                    if (job_code_id > 0) args += "&job_code_id=" + job_code_id.ToString();

                    using(var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/clock-in", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    // Lunch and log entries are cleared before ClockedIn fires, so handlers see a
                    // plain working state.
                    MyEntry = JsonConvert.DeserializeObject<TimeEntry>(Result);
                    LunchEntry = null;
                    LogEntry = null;
                    if (!MyEntry.end.HasValue) OnClockedIn(MyEntry);
                }
                else
                {
                    MyEntry = null;
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });

                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        #endregion

        #region Lunch Handling

        /// <summary>
        /// Uses the same deferral pattern as DoClockInOutAction: ends lunch when an open lunch
        /// entry exists, otherwise starts one.
        /// </summary>
        public void DoLunchAction()
        {
            if (!HasLocationBeenUpdated)
            {
                OnBeginLunchAction();
                LocationUpdated += DoLunchAction;
                UpdateLocation();
            }
            else
            {
                if (LunchEntry != null && !LunchEntry.end.HasValue) DoEndLunch(); else DoStartLunch();
            }
        }

        void DoLunchAction(object sender, EventArgs e)
        {
            LocationUpdated -= DoLunchAction;
            DoLunchAction();
        }

        /// <summary>
        /// Requires a work entry. The response is parsed as a Status, and MyEntry and LogEntry are
        /// cleared because lunch replaces the work entry. This is why Load treats a lone lunch
        /// entry as not clocked out.
        /// </summary>
        async void DoStartLunch()
        {
            if (MyEntry == null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to start lunch: Not Clocked In"
                });
                return;
            }

            try
            {
                string Result = "";

                await Task.Run(() =>
                {
                    string args = "notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");

                    using (var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/start-lunch", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    var status = JsonConvert.DeserializeObject<Status>(Result);
                    MyEntry = null;
                    LogEntry = null;
                    LunchEntry = status.lunchEntry;
                    if (!LunchEntry.end.HasValue) OnBeginLunch(LunchEntry);
                }
                else
                {
                    LunchEntry = null;
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });

                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        /// <summary>
        /// Ends lunch and adopts the work entry the server returns with it. The request carries the
        /// optional job code, which applies to the resumed work.
        /// </summary>
        async void DoEndLunch()
        {
            if (LunchEntry == null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to end lunch: Not at lunch"
                });
                return;
            }

            try
            {
                string Result = "";

                await Task.Run(() =>
                {
                    string args = "notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");
                    if (job_code_id > 0) args += "&job_code_id=" + job_code_id.ToString();

                    using (var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/end-lunch", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    var status = JsonConvert.DeserializeObject<Status>(Result);

                    LunchEntry = status.lunchEntry;
                    // FinishLunch fires with the closed lunch entry before the work entry is
                    // replaced.
                    OnFinishLunch(LunchEntry);

                    // The returned work entry becomes MyEntry, and ClockedIn fires only if it is
                    // still open.
                    MyEntry = status.timeEntry;
                    if (!MyEntry.end.HasValue) OnClockedIn(MyEntry);

                    LogEntry = null;
                    // LunchEntry is cleared only after both events, so handlers can still read it;
                    // the next lunch action then starts a new lunch.
                    LunchEntry = null;
                }
                else
                {
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });
                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        #endregion

        #region LogTo Handling

        /// <summary>
        /// Uses the same deferral pattern: ends logging when an open log entry exists, otherwise
        /// starts it.
        /// </summary>
        public void DoLogToAction()
        {
            if (!HasLocationBeenUpdated)
            {
                OnBeginLogToAction();
                LocationUpdated += DoLogToAction;
                UpdateLocation();
            }
            else
            {
                if (LogEntry != null && !LogEntry.end.HasValue) DoEndLogTime(); else DoStartLogTime();
            }
        }

        void DoLogToAction(object sender, EventArgs e)
        {
            LocationUpdated -= DoLogToAction;
            DoLogToAction();
        }

        /// <summary>
        /// Needs both a work entry and a target object. Unlike lunch, starting to log keeps
        /// MyEntry, so logged time runs inside the work entry.
        /// </summary>
        async void DoStartLogTime()
        {
            if (MyEntry == null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to log time: Not Clocked In."
                });
                return;
            }

            if (LogToObject == null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to log time: Must select an object to log to."
                });
                return;
            }

            try
            {
                string Result = "";

                await Task.Run(() =>
                {
                    // The object's id is appended as it is, while the type string, note, address
                    // and location are URL-encoded.
                    string args = "ref_type=" + WebUtility.UrlEncode(LogToObject.GetObjectType()) + "&ref=" + LogToObject.id.ToString();
                    args += "&notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");
                    using (var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/start-log-time", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    LogEntry = JsonConvert.DeserializeObject<TimeEntry>(Result);
                    if (!LogEntry.end.HasValue) OnBeginLogTime(LogEntry);

                    // Only the lunch entry is dropped here; the work entry stays active while time
                    // is logged.
                    LunchEntry = null;
                }
                else
                {
                    LogEntry = null;
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });
                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        /// <summary>
        /// Ends logging and posts the optional job code. FinishLogTime fires with the returned
        /// entry, then ClockedIn fires again for the still-open work entry, as Load does.
        /// </summary>
        async void DoEndLogTime()
        {
            if (LogEntry == null)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = "Unable to end log time: Not logging time"
                });
                return;
            }

            try
            {
                string Result = "";

                await Task.Run(() =>
                {
                    string args = "notes=" + WebUtility.UrlEncode(note) + "&address=" + WebUtility.UrlEncode(CurrentAddress) + "&location=";
                    args += WebUtility.UrlEncode("(" + currentPosition.Latitude + ", " + currentPosition.Longitude + ")");
                    if (job_code_id > 0) args += "&job_code_id=" + job_code_id.ToString();

                    using (var request = new CylaNix.App.Network.PostRequest("/api/v2/timeclock/end-log-time", args))
                    {
                        request.DataReceived += (s, d) => { Result = d.Data; };
                        request.HTTPError += (s, d) => { OnErrorLoading(d); };
                        request.SendRequest();
                    }
                });

                Note = "";
                if (!string.IsNullOrEmpty(Result))
                {
                    LogEntry = JsonConvert.DeserializeObject<TimeEntry>(Result);

                    OnFinishLogTime(LogEntry);
                    if (!MyEntry.end.HasValue) OnClockedIn(MyEntry);

                    LogEntry = null;
                }
                else
                {
                    OnErrorLoading(new HTTPErrorEventArgs()
                    {
                        Code = 0,
                        Message = "Invalid response received."
                    });
                }
            }
            catch (Exception fuck)
            {
                OnErrorLoading(new HTTPErrorEventArgs()
                {
                    Code = 0,
                    Message = fuck.Message
                });
            }
        }

        #endregion

        /// <summary>
        /// Starts a new fix cycle: raises LocationUpdating, marks the location stale and asks the
        /// app's location manager for a fix. The handler set up in the constructor completes the
        /// cycle.
        /// </summary>
        public void UpdateLocation()
        {
            OnLocationUpdating();
            HasLocationBeenUpdated = false;
            CylaNix.App.Runtime.locationManager.RequestLocation();
        }

        #region Event Invokers

        /// <summary>
        /// The invokers below raise their event only if it has subscribers; with none they do
        /// nothing.
        /// </summary>
        void OnLocationUpdated()
        {
            LocationUpdated?.Invoke(this, new EventArgs());
        }

        void OnLocationUpdating()
        {
            LocationUpdating?.Invoke(this, new EventArgs());
        }

        void OnClockedIn(TimeEntry Entry)
        {
            ClockedIn?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnClockedOut(TimeEntry Entry)
        {
            ClockedOut?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnBeginLunch(TimeEntry Entry)
        {
            BeginLunch?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnFinishLunch(TimeEntry Entry)
        {
            FinishLunch?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnBeginLogTime(TimeEntry Entry)
        {
            BeginLogTime?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnFinishLogTime(TimeEntry Entry)
        {
            FinishLogTime?.Invoke(this, new TimeEntryEventArgs()
            {
                TimeEntry = Entry
            });
        }

        void OnBeginClockInOutAction()
        {
            BeginClockInOutAction?.Invoke(this, new EventArgs());
        }

        void OnBeginLunchAction()
        {
            BeginLunchAction?.Invoke(this, new EventArgs());
        }

        void OnBeginLogToAction()
        {
            BeginLogToAction?.Invoke(this, new EventArgs());
        }

        #endregion
    }

    /// <summary>
    /// Carries the entry an event refers to. It can be null, as with the ClockedOut that Load
    /// raises when no entries exist.
    /// </summary>
    public class TimeEntryEventArgs : EventArgs
    {
        public TimeEntry TimeEntry;
    }
}
