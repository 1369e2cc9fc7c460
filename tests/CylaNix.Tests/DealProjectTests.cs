/*
 * Drives the CRM app, signed in as admin, through the Deal and Project type lists, both from the
 * menu across all clients and from one client's page, where lists narrow to that client. New
 * records are made from the client's page and must come pre-filled with that client. The tests
 * share one server, so records the creating test adds stay there for later tests.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM modules Deal and Project, on the phone as the app joins them.</summary>
    public class DealProjectTests : IClassFixture<ServerFixture>
    {
        const string Plus = "\uf067", Check = "\uf00c", Deals = "\uf2e8", Projects = "\uf1ad", Row = " \uf054>";

        readonly ServerFixture server;

        public DealProjectTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Each call starts a new phone process signed in to the CRM as the admin user.
        /// </summary>
        PhoneProcess LoggedIn() => PhoneProcess.CrmAdmin(server.Host);

        /// <summary>
        /// Opens the seeded client's page from the menu; the page has loaded once its Quick Note
        /// shows.
        /// </summary>
        static void OpenClient(PhoneProcess phone)
        {
            phone.Send("tap Menu").WaitFor("Clients");
            phone.Send("tap Clients").WaitFor("Olivia Smith");
            phone.Send("tap Olivia Smith").WaitFor("Quick Note");
        }

        [Fact]
        public void TypeListsShowEachTypesCountOpenItsListAndAClientNarrowsThem()
        {
            using var phone = LoggedIn();
            phone.Send("tap Menu").WaitFor("Deals");
            // Menu counts take in every client, while the same types counted from the client's
            // page below show 1.
            phone.Send("tap Deals").WaitFor("<RE Sale 2>");
            phone.Send("tap RE Purchase").WaitFor("Downtown condo");
            phone.Send("tap Menu").WaitFor("Projects");
            phone.Send("tap Projects").WaitFor("<Solar Project 2>");
            phone.Send("tap Solar Project").WaitFor("Solar Project #2");

            OpenClient(phone);
            phone.Send("tap " + Deals).WaitFor("<RE Purchase 1>");
            var list = phone.Send("tap RE Purchase").WaitFor("Smith home purchase");
            // Under the client, only that client's deals are listed.
            Assert.DoesNotContain("Downtown condo", list);
            phone.Send("back").WaitFor("<RE Sale 1>");
            phone.Send("back").WaitFor("Quick Note");
            phone.Send("tap " + Projects).WaitFor("<Solar Project 1>");
            list = phone.Send("tap Solar Project").WaitFor("Solar Project #1");
            Assert.DoesNotContain("Solar Project #2", list);
        }

        // A back pressed while the saved form is still closing can be lost under load: press it again, as a user would.
        static void Back(PhoneProcess phone, string shown)
        {
            // The first wait has a short timeout; if it runs out, back is pressed once more and
            // waited for with the default timeout.
            try { phone.Send("back").WaitFor(shown, 10); }
            catch (TimeoutException) { phone.Send("back").WaitFor(shown); }
        }

        [Fact]
        public void EachDealAndProjectTypeIsCreatedWithTheClientItWasOpenedFrom()
        {
            using var phone = LoggedIn();
            OpenClient(phone);
            phone.Send("tap " + Deals).WaitFor("<RE Sale 1>");
            foreach (var type in new[] { "RE Purchase", "RE Sale" })
            {
                // The Plus button appears only once the type's list has opened.
                phone.Send("tap " + type).WaitFor(Plus);
                // A record made from the client's list opens its form with the Client field
                // already set.
                phone.Send("tap " + Plus).WaitFor("<Client Olivia Smith>");
                phone.Send("type Name Smith " + type).Send("tap " + Check).WaitFor("Save Changes?");
                phone.Send("tap Yes").WaitFor("Smith " + type + Row);
                Back(phone, "<RE Sale");
            }

            phone.Send("back").WaitFor("Quick Note");
            // The client starts with no Windows Project, so that row counts 0.
            phone.Send("tap " + Projects).WaitFor("<Windows Project 0>");
            // Each pair is a project type and the record number its new project is expected to get
            // on the server, shown in the row as "<type> Project #<id>".
            foreach (var (type, id) in new[] { ("HVAC", 2), ("IT", 3), ("Roofing", 2), ("Solar", 3), ("Windows", 2) })
            {
                phone.Send("tap " + type + " Project").WaitFor(Plus);
                phone.Send("tap " + Plus).WaitFor("<Client Olivia Smith>");
                // Projects are saved without typing a name; the row shows the type and number.
                phone.Send("tap " + Check).WaitFor("Save Changes?");
                phone.Send("tap Yes").WaitFor(type + " Project #" + id + Row);
                Back(phone, "<Windows Project");
            }

            // The menu's type lists, built at sign-in, count again as they reappear.
            phone.Send("tap Menu").WaitFor("Deals");
            // RE Sale goes from 2 to 3 with the record this test added.
            phone.Send("tap Deals").WaitFor("<RE Sale 3>");
            phone.Send("tap Menu").WaitFor("Projects");
            phone.Send("tap Projects").WaitFor("<Windows Project 2>");
        }
    }
}
