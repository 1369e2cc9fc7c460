/*
 * Runs the generic record pages of the CRM app as admin: paging and pull-to-reload, search, views
 * with child records, create, validation, edit with its change log, notes, delete, and empty
 * ticket and number fields. Most tests start from Clients, which opens the client list on a new
 * phone. Save taps the check icon and confirms, and each caller then waits for the screen it
 * expects. Many checks cut the accumulated output at the last list header, so that earlier screens
 * printed since the command cannot satisfy or break an assertion.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The generic object pages (list, search, view, create, edit, activity, change log, delete) on the phone.</summary>
    public class ObjectPagesTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Tap targets for buttons that carry only an icon; the tests send these characters after
        /// "tap".
        /// </summary>
        const string Plus = "\uf067", Check = "\uf00c", Pencil = "\uf040", History = "\uf1da", Trash = "\uf1f8", Expand = "\uf078";

        /// <summary>
        /// One server per test class, so records changed here stay changed for the class's other
        /// tests. These include Zed Quill created, Noah Brown edited and Evelyn Jackson deleted.
        /// </summary>
        readonly ServerFixture server;

        public ObjectPagesTests(ServerFixture server) => this.server = server;

        PhoneProcess Clients()
        {
            var phone = PhoneProcess.CrmAdmin(server.Host);
            phone.Send("tap Menu").WaitFor("Clients");
            phone.Send("tap Clients").WaitFor("Amelia Anderson");
            return phone;
        }

        /// <summary>
        /// Does not wait after Yes. The next WaitFor still sees the reply to that Yes, because Send
        /// marked where the output stood.
        /// </summary>
        static void Save(PhoneProcess phone)
        {
            phone.Send("tap " + Check).WaitFor("Save Changes?");
            phone.Send("tap Yes");
        }

        [Fact]
        public void ListLoadsTheNextPageAndPullingReloadsEveryPageSeen()
        {
            using var phone = Clients();
            // Before Load More only the first page is listed, so Henry Wilson, from a later page,
            // must not appear yet.
            Assert.DoesNotContain("Henry Wilson", phone.WaitFor("Load More"));
            phone.Send("tap Load More").WaitFor("Henry Wilson");
            // The pull's output must hold both the first-page Amelia Anderson and the later Henry
            // Wilson, so every page seen comes back.
            var reloaded = phone.Send("pull").WaitFor("Henry Wilson");
            Assert.Contains("Amelia Anderson", reloaded);
        }

        [Fact]
        public void SearchShowsOnlyMatchingRecordsAndNothingForNoMatch()
        {
            using var phone = Clients();
            var found = phone.Send("type Search Smith").WaitFor("Olivia Smith");
            // The returned text runs from the search command onward and can include earlier
            // screens. Only what follows the last search header is checked for Amelia Anderson.
            Assert.DoesNotContain("Amelia Anderson", found.Substring(found.LastIndexOf("[Search: Smith]")));
            var none = phone.Send("type Search zzzz").WaitFor("[Search: zzzz]");
            Assert.DoesNotContain("Olivia Smith", none.Substring(none.LastIndexOf("[Search: zzzz]")));
        }

        [Fact]
        public void ViewShowsTheRecordsWidgetsAndAChildOpensItsOwnView()
        {
            using var phone = Clients();
            phone.Send("tap Olivia Smith").WaitFor("<Email olivia.smith@mail.example>");
            phone.WaitFor("Mia Moore");
            phone.Send("tap " + Expand).WaitFor("View Activity");
            // Mia Moore is listed in Olivia Smith's view; tapping her opens Mia's own view, shown
            // by its Last Name field.
            phone.Send("tap Mia Moore").WaitFor("<Last Name Moore>");
        }

        [Fact]
        public void CreatedRecordIsSavedAndShowsInTheListAndItsView()
        {
            using var phone = Clients();
            phone.Send("tap " + Plus).WaitFor("Create Client");
            phone.Send("type \"First Name\" Zed").Send("type \"Last Name\" Quill").Send("type Email zed@quill.example");
            phone.Send("type \"Cell Phone\" 555-123-4567").Send("type Status Active");
            // The Zip, Birthdate and Preferred Contact boxes are filled only after Address is
            // tapped.
            phone.Send("tap Address").WaitFor("Birthdate");
            phone.Send("type Zip 12345").Send("type Birthdate 1990-05-06").Send("type \"Preferred Contact\" Email");
            Save(phone);
            phone.WaitFor("<Active Zed Quill");
            phone.Send("tap Zed Quill").WaitFor("<Email zed@quill.example>");
            // The number typed as 555-123-4567 is shown as (555) 123-4567.
            phone.WaitFor("<Cell Phone (555) 123-4567>");
        }

        [Fact]
        public void RequiredFieldLeftEmptyOrTakenEmailFailsAndSavesNothing()
        {
            using var phone = Clients();
            phone.Send("tap " + Plus).WaitFor("Create Client");
            // Only Last Name is filled, so saving fails validation.
            phone.Send("type \"Last Name\" Empty");
            Save(phone);
            phone.WaitFor("Form Validation Failed.");
            // With First Name now filled, the email already used by Olivia Smith makes the second
            // save fail too.
            phone.Send("tap Ok").Send("type \"First Name\" Taken").Send("type Email olivia.smith@mail.example");
            Thread.Sleep(2000);
            Save(phone);
            phone.WaitFor("Form Validation Failed.");
            phone.Send("tap Ok").Send("back").WaitFor("[Search: ]");
            var list = phone.Send("type Search Empty").WaitFor("[Search: Empty]");
            // Adding 15, the length of "[Search: Empty]", skips the header, which itself contains
            // the word. Any later "Empty" would therefore be a record that was saved.
            Assert.DoesNotContain("Empty", list.Substring(list.LastIndexOf("[Search: Empty]") + 15));
        }

        [Fact]
        public void EditShowsTheNewValuesAndTheChangeLogListsEachChange()
        {
            using var phone = Clients();
            phone.Send("tap Noah Brown").WaitFor("<Last Name Brown>");
            phone.Send("tap " + Pencil).WaitFor("Edit");
            phone.Send("type Department Sales").Send("type \"Last Name\" Browne");
            Save(phone);
            phone.WaitFor("<Last Name Browne>");
            phone.WaitFor("<Department Sales>");
            var log = phone.Send("tap " + History).WaitFor("Browne");
            // "Browne" contains "Brown", so every "Browne" is removed first; the assertion then
            // passes only if the old value Brown is printed on its own.
            Assert.Contains("Brown", log.Replace("Browne", ""));
            Assert.Contains("Sales", log);
        }

        [Fact]
        public void NotesFromTheQuickNoteWidgetAndTheActivityPageShowInTheActivity()
        {
            using var phone = Clients();
            phone.Send("tap James Davis").WaitFor("Quick Note");
            // The Quick Note widget saves from the record's view and confirms with a dialog that
            // Ok closes.
            phone.Send("type Title Quick call").Send("type Note Asked for a quote").Send("tap Save").WaitFor("Note Saved!");
            phone.Send("tap Ok").Send("tap " + Expand).WaitFor("View Activity");
            phone.Send("tap View Activity").WaitFor("Quick call");
            phone.Send("tap " + Plus).WaitFor("Add Note");
            phone.Send("type Title Site visit").Send("type Note Measured the roof").Send("tap Save");
            // The note added on the activity page shows there next to the quick note.
            phone.WaitFor("Site visit");
        }

        [Fact]
        public void DeletedRecordClosesItsViewAndLeavesTheList()
        {
            using var phone = Clients();
            phone.Send("tap Evelyn Jackson").WaitFor("<Last Name Jackson>");
            phone.Send("tap " + Trash).WaitFor("Delete Evelyn Jackson?");
            phone.Send("tap Yes");
            var list = phone.WaitFor("[Search: ]");
            // Only the list printed after the last header is checked, since earlier output still
            // holds the deleted record's view and dialog.
            Assert.DoesNotContain("Evelyn Jackson", list.Substring(list.LastIndexOf("[Search: ]")));
        }

        [Fact]
        public void NewTicketLeftWithoutStatusStageAndReviewerShowsNone()
        {
            using var phone = PhoneProcess.CrmAdmin(server.Host);
            phone.Send("tap Menu").WaitFor("Tickets");
            phone.Send("tap Tickets").WaitFor("Thermostat not holding temperature");
            phone.Send("tap " + Plus).WaitFor("Create Ticket");
            phone.Send("type Subject Gate sticks");
            Save(phone);
            // The new ticket's list row begins with None where a status would stand.
            phone.WaitFor("<None Gate sticks");
            var view = phone.Send("tap Gate sticks").WaitFor("<Reviewer None>");
            Assert.Contains("<Status None>", view);
            Assert.Contains("<Stage None>", view);
        }

        [Fact]
        public void ClearedNumberAndCurrencyBoxesSaveAsZero()
        {
            using var phone = PhoneProcess.CrmAdmin(server.Host);
            phone.Send("tap Menu").WaitFor("Items");
            phone.Send("tap Items").WaitFor("Claw Hammer 16 oz");
            phone.Send("tap Claw Hammer 16 oz").WaitFor("Sub Items");
            phone.Send("tap Inventory > " + Plus).WaitFor("Create Inventory Record");
            // A "type" with a field but no value clears that box. Both boxes get a value and are
            // then cleared, and the saved record shows 0 for quantity and available.
            phone.Send("type Quantity 7").Send("type Quantity").Send("type \"Unit Cost\" 2.5").Send("type \"Unit Cost\"");
            Save(phone);
            phone.WaitFor("Qty: 0 Available: 0");
        }
    }
}
