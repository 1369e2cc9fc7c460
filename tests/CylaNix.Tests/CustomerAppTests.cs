/*
 * Runs the customer app against the fixture's host and passes settings as key=value strings, so a
 * test can start already signed in, with the registration offer marked as done, or with an install
 * id. Tests drive the app by screen text, then read the fixture's Store or the settings.json under
 * the phone's data directory to confirm what was saved. A second phone on the same DataHome checks
 * what survives a restart: the offer shown once, the sign-in and the notification switches. The
 * last test checks which stored settings the demo switch keeps and which it drops.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The customer app's start, login, register, settings, contact and demo selector, on the phone as the app joins them.</summary>
    public class CustomerAppTests : IClassFixture<ServerFixture>
    {
        // The seeded customer jane@example.com's token (her uuid).
        const string Jane = "5d0b3f3e-4c1a-4c9e-9a55-0f1e2d3c4b5a";

        readonly ServerFixture server;

        public CustomerAppTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Every phone gets the fixture's host as url first, and any extra settings are appended
        /// after it.
        /// </summary>
        PhoneProcess Phone(string dataHome = null, params string[] settings) =>
            new PhoneProcess("abundance", dataHome, new[] { "url=" + server.Host }.Concat(settings).ToArray());

        // A phone started with Jane's stored token, on the menu.
        PhoneProcess SignedIn(params string[] settings)
        {
            // The offer is marked as done, so the phone skips it and waits on the menu, where
            // Settings appears.
            var phone = Phone(null, new[] { "user_token=" + Jane, "registration_offered=True" }.Concat(settings).ToArray());
            phone.WaitFor("<Settings>");
            return phone;
        }

        [Fact]
        public void FirstStartOffersLoginOrRegisterOnceOverTheConfigsMenuAndKeepsItsLoadingColours()
        {
            string dataHome;
            using (var phone = Phone())
            {
                dataHome = phone.DataHome;
                phone.WaitFor("Join Galsaren Rewards");
                // The loading screen of the next start takes the config's colours.
                Assert.Contains("#2E7D32", File.ReadAllText(Path.Combine(dataHome, "Plugin.Settings", "settings.json")));
                // Cancel dismisses the offer and shows the config's menu, with no unread messages
                // while signed out.
                phone.Send("tap Cancel");
                var menu = phone.WaitFor("<Instagram>");
                Assert.Contains("GALSAREN", menu);
                Assert.Contains("<Messages 0>", menu);
                Assert.Contains("<Referral Rewards>", menu);
                Assert.Contains("<Facebook>", menu);
            }
            using (var again = Phone(dataHome))
                Assert.DoesNotContain("Join Galsaren Rewards", again.WaitFor("<Instagram>"));
        }

        [Fact]
        public void RegisteringANewCustomerSignsThemInAndTheyLogInAgainWithTheirPassword()
        {
            using var phone = Phone();
            phone.WaitFor("Join Galsaren Rewards");
            phone.Send("tap Register").WaitFor("[Confirm: ]");
            // Last Name is quoted because the label has a space, and the & and + in the values
            // test that they reach the server unchanged, as the stored record checked below shows.
            phone.Send("type First Ann").Send("type \"Last Name\" Lee & Co").Send("type eMail ann@example.com")
                .Send("type Password ann&12+34").Send("type Confirm ann&12+34").Send("tap Register");
            // Signed in: the badge counts the broadcast message the new customer hasn't read.
            phone.WaitFor("<Messages 1>");
            // Single throws if no stored user, or more than one, has this email.
            var ann = server.Store.List("abundance_users").OfType<JObject>().Single(u => (string)u["email"] == "ann@example.com");
            Assert.Equal("Lee & Co", (string)ann["last_name"]);
            // The store keeps the password exactly as it was typed.
            Assert.Equal("ann&12+34", (string)ann["password"]);
            // After logout the badge drops back to zero, then the same credentials sign in through
            // the Login page.
            phone.Send("tap Settings").Send("tap Logout").WaitFor("<Messages 0>");
            phone.Send("tap Rewards").Send("tap Login").WaitFor("[Password: ]");
            phone.Send("type eMail ann@example.com").Send("type Password ann&12+34").Send("tap Login");
            phone.WaitFor("<History>");
        }

        [Fact]
        public void AWrongPasswordShowsTheLoginPagesMessageAndTheRightOneSignsInAndStaysSignedInAfterARestart()
        {
            string dataHome;
            using (var phone = Phone())
            {
                dataHome = phone.DataHome;
                phone.WaitFor("Join Galsaren Rewards");
                phone.Send("tap Login").WaitFor("[Password: ]");
                phone.Send("type eMail jane@example.com").Send("type Password wrong").Send("tap Login");
                // Only the password is typed again, so the failed attempt left the form and its
                // email in place.
                phone.WaitFor("Unable to login user.");
                phone.Send("type Password jane123").Send("tap Login");
                // Two unread messages belong to this seeded customer, which confirms the right
                // account.
                phone.WaitFor("<Messages 2>");
            }
            using (var again = Phone(dataHome))
            {
                // The second phone sends no credentials, so the badge and the Logout entry show
                // the sign-in was kept.
                again.WaitFor("<Messages 2>");
                again.Send("tap Settings").WaitFor("<Logout>");
            }
        }

        [Fact]
        public void CancellingTheLoginAskedForByARejectedStoredTokenSignsOut()
        {
            // The server rejects this stored token, so the app asks for a password at start, and
            // cancelling must leave it signed out with no Logout entry.
            using var phone = Phone(null, "user_token=no-such-token", "registration_offered=True");
            phone.WaitFor("[Password: ]");
            phone.Send("tap Cancel").WaitFor("<Messages 0>");
            phone.Send("tap Settings");
            Assert.DoesNotContain("<Logout>", phone.WaitFor("<Close>"));
        }

        [Fact]
        public void NotificationSwitchesAreSavedAndShownAgainAfterARestartAndLogoutSignsOut()
        {
            string dataHome;
            using (var phone = SignedIn())
            {
                dataHome = phone.DataHome;
                // Deals starts on, and tapping it and then Invoice turns both off before Close
                // returns to the menu.
                phone.Send("tap Settings").WaitFor("[x] Deals");
                phone.Send("tap Deals").Send("tap Invoice").WaitFor("[ ] Invoice");
                phone.Send("tap Close").WaitFor("<Instagram>");
            }
            using (var again = Phone(dataHome))
            {
                again.WaitFor("<Instagram>");
                var settings = again.Send("tap Settings").WaitFor("<Logout>");
                // Messages was never tapped and stays on, so only the two tapped switches changed.
                Assert.Contains("[ ] Deals", settings);
                Assert.Contains("[ ] Invoice", settings);
                Assert.Contains("[x] Messages", settings);
                again.Send("tap Logout").WaitFor("<Messages 0>");
                // Signed out, Call Us no longer dials the last member's number.
                again.Send("tap Contact Us").WaitFor("Visit Our Website");
                // Call Us, then back, returns to the menu, and the text gathered on the way must
                // contain no dial request.
                Assert.DoesNotContain("[phone] call", again.Send("tap Call Us").Send("back").WaitFor("<Messages 0>"));
                again.Send("tap Settings");
                Assert.DoesNotContain("<Logout>", again.WaitFor("<Close>"));
            }
        }

        [Fact]
        public void ContactActionsAreHandedToThePhone()
        {
            using var phone = SignedIn();
            phone.Send("tap Contact Us").WaitFor("Visit Our Website");
            // The customer's own profile number wins over the business's default.
            phone.Send("tap Call Us").WaitFor("[phone] call 5550102042");
            phone.Send("tap Email Us").WaitFor("mailto:frontdesk@galsaren.example");
            // The email and website actions go to the phone as a mailto address and an opened URI.
            phone.Send("tap Visit").WaitFor("open URI https://www.galsaren.example");
        }

        [Fact]
        public void DefaultDemoResetsTheSettingsButTheInstallIdAndRestartsAgainstTheDefaultHost()
        {
            // The install id is set so the test can check that it outlasts the reset.
            using var phone = SignedIn("install_guid=install-1234");
            phone.Send("tap Switch Demo").WaitFor("<Default>");
            // Default restarts the app against a host other than the fixture's, so the
            // unreachable-server message is the expected end.
            phone.Send("tap Default");
            // The business's own host is not on this machine.
            phone.WaitFor("Unable to reach the servers.");
            // After the reset, the settings file holds the install id but neither the stored token
            // nor the fixture's host.
            var settings = File.ReadAllText(Path.Combine(phone.DataHome, "Plugin.Settings", "settings.json"));
            Assert.Contains("install-1234", settings);
            Assert.DoesNotContain(Jane, settings);
            Assert.DoesNotContain(server.Host, settings);
        }
    }
}
