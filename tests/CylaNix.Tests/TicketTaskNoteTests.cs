/*
 * Covers tickets, tasks and notes in the CRM app as admin: editing a ticket and replying with a
 * status change, own open tasks on the dashboard and in a vendor's widget, and editing a note's
 * text. Open walks from the menu to a list to one record and returns the output printed from
 * tapping that record. Each test uses a new logged-in phone against the class's shared server.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM modules Ticket, Task and Note, on the phone as the app joins them.</summary>
    public class TicketTaskNoteTests : IClassFixture<ServerFixture>
    {
        const string Pencil = "\uf040", Check = "\uf00c";

        readonly ServerFixture server;

        public TicketTaskNoteTests(ServerFixture server) => this.server = server;

        PhoneProcess LoggedIn() => PhoneProcess.CrmAdmin(server.Host);

        /// <summary>
        /// Waits at each step: the menu entry, then the record in the list, then the text that
        /// shows the record's view is open.
        /// </summary>
        static string Open(PhoneProcess phone, string menu, string record, string shown)
        {
            phone.Send("tap Menu").WaitFor(menu);
            phone.Send("tap " + menu).WaitFor(record);
            return phone.Send("tap " + record).WaitFor(shown);
        }

        [Fact]
        public void TicketNoteWithAStatusChangeShowsInTheActivityAndOnTheTicket()
        {
            using var phone = LoggedIn();
            var list = Open(phone, "Tickets", "Thermostat not holding temperature", "<Status Open>");
            // The ticket's view must not show the other ticket's text.
            Assert.DoesNotContain("Noise from the outdoor unit", list);
            phone.Send("tap " + Pencil).WaitFor("Edit Thermostat not holding temperature");
            phone.Send("tap On Site").Send("type \"Visit Time\" 10:30").Send("type Stage Closed").Send("tap " + Check).WaitFor("Save Changes?");
            phone.Send("tap Yes").WaitFor("<Visit Time 10:30>");
            phone.Send("back").WaitFor("<Open Thermostat not holding temperature");
            // Because the lines are joined with newlines, the edited fields must appear
            // consecutively and in this order, not just somewhere on the screen.
            phone.Send("tap Thermostat not holding temperature").WaitFor("<On Site 1>\n<Visit Time 10:30>\n<Stage Closed>\n<Attachment upload>\n");
            phone.Send("tap Activity").WaitFor("Probably the sensor; bring a spare.");
            phone.Send("tap Reply").WaitFor("[x] Notify");
            // Notify starts ticked on a reply, and this single tap clears it before saving.
            phone.Send("type Status Waiting on Customer").Send("tap Notify").Send("type Message Replaced the sensor & fan; 100% fixed.");
            phone.WaitFor("[ ] Notify");
            phone.Send("tap Save").WaitFor("Replaced the sensor & fan; 100% fixed.\n");
            phone.Send("back").WaitFor("<Activity>");
            // The edit had left the status Open; the list now shows the status chosen in the
            // reply.
            phone.Send("back").WaitFor("<Waiting on Customer Thermostat not holding temperature");
        }

        [Fact]
        public void OwnOpenTasksShowInTheMenuTheDashboardAndARecordsWidgetAndOpenTheirView()
        {
            using var phone = LoggedIn();
            // The dashboard's task widget is on the main page right after login.
            phone.WaitFor("View more tasks");
            var tasks = Open(phone, "Tasks", "Call Olivia about the spring contract", "<Assigned To Alex Admin>");
            Assert.DoesNotContain("Archive last year's invoices", tasks);
            Assert.DoesNotContain("Follow up on the website enquiry", tasks);
            // Grace Hopper's vendor view lists the task in its widget, and tapping it opens the
            // task's view related to her.
            Open(phone, "Vendors", "Grace Hopper", "Order replacement filters");
            phone.Send("tap Order replacement filters").WaitFor("<Related To Grace Hopper>");
        }

        [Fact]
        public void EditedNoteIsSavedAndItsViewShowsTheNewText()
        {
            using var phone = LoggedIn();
            Open(phone, "Notes", "Site access", "<Related To Olivia Smith>");
            phone.Send("tap Note").WaitFor("Gate code is 4471.");
            phone.Send("tap Edit").WaitFor("<Done>");
            phone.Send("type Text Gate code is 9000.").Send("tap Done").WaitFor("Save Changes?");
            phone.Send("tap Yes");
            // The trailing newline makes the new text match up to the end of its line, not only as
            // a prefix.
            phone.WaitFor("Gate code is 9000.\n");
        }
    }
}
