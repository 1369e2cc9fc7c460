using Newtonsoft.Json.Linq;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM module TimeClock: the dashboard's time clock widget and the TimeCard page.</summary>
    public class TimeClockTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        const int StatusReload = 75;

        public TimeClockTests(ServerFixture server) => this.server = server;

        PhoneProcess LoggedIn()
        {
            var phone = PhoneProcess.CrmAdmin(server.Host);
            phone.Send("location 45.5 -73.6").WaitFor("(45.5,-73.6)");
            return phone;
        }

        [Fact]
        public void WidgetClocksInTakesLunchLogsTimeAndClocksOutWithTheJobCodeAndNoteSent()
        {
            using var phone = LoggedIn();
            // The button reads "Clock In" before the status loads; a reply to that load coming after the clock-in would undo it.
            phone.WaitFor("Clocked Out");
            phone.Send("type Select TRV - Travel").Send("type note Starting shift").Send("tap Clock In");
            // A status reply sent before an action can still land after it and show the old state until the widget's
            // one-minute reload, so each step waits past that reload.
            phone.WaitFor("<Clock Out>", StatusReload);
            phone.Send("tap Start Lunch").WaitFor("At Lunch", StatusReload);
            phone.Send("tap End Lunch").WaitFor("<Start Lunch>", StatusReload);
            phone.Send("tap Log Time").WaitFor("Attach To:");
            phone.Send("type Attach Task").Send("type Search quote").WaitFor("Send the revised quote");
            phone.Send("tap Send the revised quote").WaitFor("Logging time to Send the revised quote", StatusReload);
            phone.Send("tap Stop").WaitFor("<Log Time>", StatusReload);
            phone.Send("tap Clock Out").WaitFor("<Clock In>", StatusReload);
            phone.Send("tap Menu").WaitFor("TimeCard");
            phone.Send("tap TimeCard").WaitFor("TRV REG 1>");
            // The clock-in note became a note of the entry.
            phone.Send("tap TRV REG 1").WaitFor("Starting shift");
        }

        [Fact]
        public void ClockingOutWhenTheServerHasNoOpenEntryShowsItsMessageThenTheCodes()
        {
            using var first = LoggedIn();
            first.WaitFor("Clocked Out");
            first.Send("tap Clock In").WaitFor("<Clock Out>");
            using (var second = LoggedIn())
            {
                second.WaitFor("<Clock Out>");
                second.Send("tap Clock Out").WaitFor("<Clock In>");
            }
            first.Send("tap Clock Out").WaitFor("Unable to clock out: Not clocked in");
            first.Send("tap Ok").WaitFor("Invalid response received.");
        }

        [Fact]
        public void WidgetShowsWhenNoJobCodeIsTheDefault()
        {
            var pivot = server.Store.FindUserByLogin("admin")["job_codes"][0]["pivot"];
            pivot["is_default"] = 0;
            try
            {
                using var phone = LoggedIn();
                phone.WaitFor("Clocked Out");
            }
            finally
            {
                pivot["is_default"] = 1;
            }
        }

        [Fact]
        public void TimeCardListsTheEntriesAndAnEntryShowsItsNotes()
        {
            // The card starts at the Sunday of the previous week: an entry that day is listed, one the day before is not.
            var sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek - 7);
            AddEntry(sunday.AddHours(6), "6:00 AM", "7:00 AM");
            AddEntry(sunday.AddHours(-19), "5:00 AM", "6:00 AM");
            using var phone = LoggedIn();
            phone.Send("tap Menu").WaitFor("TimeCard");
            var card = phone.Send("tap TimeCard").WaitFor("6:00 AM 7:00 AM 1:00 GEN REG");
            Assert.DoesNotContain("5:00 AM 6:00 AM", card);
            // The header row opens no entry.
            phone.Send("tap Approval Date In Out");
            phone.Send("tap 8:00 AM 12:00 PM 4:00 GEN REG 1").WaitFor("Started at the Greenville site");
        }

        void AddEntry(DateTime start, string timeIn, string timeOut)
        {
            server.Store.AddRecord("time_entry", new JObject
            {
                ["kind"] = "work", ["start"] = Server.Store.IsoUtc(start), ["end"] = Server.Store.IsoUtc(start.AddHours(1)),
                ["time_in"] = timeIn, ["time_out"] = timeOut, ["total_time"] = "1:00", ["code"] = "REG", ["job_code_id"] = 1
            }, 1);
        }
    }
}
