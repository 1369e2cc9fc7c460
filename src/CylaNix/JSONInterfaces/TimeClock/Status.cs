using CylaNix.Modules.TimeClock.Models;

namespace CylaNix.JSONInterfaces.TimeClock
{
    /// <summary>
    /// The reply of /api/v2/timeclock/status, start-lunch and end-lunch: the user's work, lunch and
    /// log entries; a null entry means not clocked in, not at lunch or not logging time.
    /// </summary>
    public class Status
    {
        public TimeEntry timeEntry { get; set; }
        public TimeEntry lunchEntry { get; set; }
        public TimeEntry logEntry { get; set; }
    }
}
