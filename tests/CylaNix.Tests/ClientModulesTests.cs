/*
 * Drives a phone logged in as the CRM admin, against the shared server fixture, through the CRM
 * module screens, checking everything by the text each screen shows. The tests check that each
 * record view lists the parent's contacts, that attaching a client shows up in the company view,
 * that a view-more link opens a longer list, and that a client the map service can't place gets no
 * pin. Each test starts its own phone through LoggedIn and disposes it at the end, and Open is the
 * shared path from the menu to a record.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM modules Client, Company, Contact, Lead and Vendor, on the phone as the app joins them.</summary>
    public class ClientModulesTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Icon characters sent after "tap " to press the search and map buttons.
        /// </summary>
        const string Search = "\uf002", MapMarker = "\uf041";

        /// <summary>
        /// IClassFixture gives every test in the class the same fixture instance, so all of them
        /// reach one server host and its seeded data.
        /// </summary>
        readonly ServerFixture server;

        public ClientModulesTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Each call starts a new phone process, which the caller owns and disposes with using.
        /// </summary>
        PhoneProcess LoggedIn() => PhoneProcess.CrmAdmin(server.Host);

        // Opens a record from a menu entry's list, then waits for each text its widgets show.
        static string Open(PhoneProcess phone, string menu, string record, params string[] shown)
        {
            // Each tap waits for the next screen's text first, so no tap is sent to a screen that
            // hasn't appeared yet, and "Quick Note" marks that the record view is up.
            phone.Send("tap Menu").WaitFor(menu);
            phone.Send("tap " + menu).WaitFor(record);
            var seen = phone.Send("tap " + record).WaitFor("Quick Note");
            // seen ends as the text of the last wait, so with no extra texts the result is the
            // wait for Quick Note.
            foreach (var text in shown)
                seen = phone.WaitFor(text);
            return seen;
        }

        [Fact]
        public void MenuHasEachModuleAndEachViewShowsItsWidgetsWithTheParentsContacts()
        {
            using var phone = LoggedIn();
            // Open taps Menu each time, so the three records are reached one after another in the
            // same phone.
            Open(phone, "Companies", "Acme Supply Co", "Abigail White", "Theodore Thomas");
            Open(phone, "Leads", "Ava Davis", "Luna Robinson");
            Open(phone, "Vendors", "Grace Hopper", "Olivia Allen");
        }

        [Fact]
        public void AddingAnExistingClientToACompanyShowsItInTheCompanysClients()
        {
            using var phone = LoggedIn();
            // The company view is checked before the attach, so the later wait shows the client
            // was added rather than already listed.
            Assert.DoesNotContain("Emma Williams", Open(phone, "Companies", "Acme Supply Co", "Theodore Thomas"));
            phone.Send("tap " + Search).WaitFor("Select Client");
            phone.Send("type Search Emma").WaitFor("Emma Williams");
            phone.Send("tap Emma Williams").WaitFor("Quick Note");
            // The view reloads as it reappears, while the client is still being attached: open it again.
            phone.Send("back").WaitFor("[Search: ]");
            phone.Send("tap Acme Supply Co").WaitFor("Quick Note");
            phone.WaitFor("Emma Williams");
        }

        [Fact]
        public void ViewMoreOpensTheFullListOfTheParentsContacts()
        {
            using var phone = LoggedIn();
            // The link is waited for as a widget text, and a contact absent from that text must
            // appear only in the full list.
            var client = Open(phone, "Clients", "Olivia Smith", "View more contacts");
            Assert.DoesNotContain("Owen Young", client);
            phone.Send("tap View more contacts");
            phone.WaitFor("Owen Young");
        }

        [Fact]
        public void MapPageOfAClientWhoseAddressTheMapServiceCannotPlaceHasNoPin()
        {
            using var phone = LoggedIn();
            Open(phone, "Clients", "Olivia Smith", "Daniel Ramirez");
            phone.Send("tap " + MapMarker);
            // The wait ends at the title followed by the Menu line and a blank line, and a pin
            // would show as the name in angle brackets.
            var map = phone.WaitFor("Olivia Smith\n<Menu>\n\n");
            Assert.DoesNotContain("<Olivia Smith>", map);
        }
    }
}
