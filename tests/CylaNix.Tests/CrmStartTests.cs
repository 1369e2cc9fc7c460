/*
 * Walks the CRM app from its first screen. AtLogin starts a phone, saves the fixture's host as the
 * site and waits for the login page, then LogIn fills in and submits the credentials without
 * waiting. The tests check that a user's menu follows their rights, that empty or wrong
 * credentials keep the login page, and that a restart on the same data directory reuses the stored
 * session. They also check that logout returns to login and that the forgot-password link needs a
 * site and opens it with its scheme.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM app's start: site, login, main menu and dashboard, a restart, logout.</summary>
    public class CrmStartTests : IClassFixture<ServerFixture>
    {
        // The dashboard's calendar widget, showing the seeded meeting of today.
        const string Dashboard = "<Team meeting (Office) ";

        readonly ServerFixture server;

        public CrmStartTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Passing the DataHome of an earlier phone lets a new phone start from what that one
        /// stored, as the restart test does.
        /// </summary>
        PhoneProcess AtLogin(string dataHome = null)
        {
            var phone = new PhoneProcess("crm", dataHome);
            phone.WaitFor("Enter your CRM URL");
            // Each type command is the field label followed by the value: here the site field gets
            // the fixture's host with no scheme.
            phone.Send("type demo.sample-server.example " + server.Host).Send("tap Save");
            phone.WaitFor("Please Login to Continue");
            return phone;
        }

        static void LogIn(PhoneProcess phone, string user, string password)
        {
            // Only sends: each caller waits for the screen it expects, the dashboard or an error.
            phone.Send("type Username " + user).Send("type Password " + password).Send("tap Sign In");
        }

        [Fact]
        public void SiteThenLoginShowsTheDashboardAndTheMenuOfTheUsersCapabilities()
        {
            using var phone = AtLogin();
            // This user's menu should include Leads and leave out Vendors.
            LogIn(phone, "sam", "sam123");
            phone.WaitFor(Dashboard);
            var menu = phone.Send("tap Menu").WaitFor("Clients");
            Assert.Contains("Leads", menu);
            Assert.DoesNotContain("Vendors", menu);
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldKeepsTheLoginPage()
        {
            using var phone = AtLogin();
            // Tapping Sign In with both fields empty must bring up the prompt first, and OK
            // dismisses it before the wrong password is tried.
            phone.Send("tap Sign In");
            phone.WaitFor("Please enter a username and password");
            phone.Send("tap OK");
            LogIn(phone, "admin", "wrong");
            var seen = phone.WaitFor("Username or password incorrect");
            Assert.DoesNotContain(Dashboard, seen);
        }

        [Fact]
        public void RestartChecksTheStoredTokenWithoutLoggingInAgain()
        {
            string dataHome;
            // The first phone is disposed before the second starts, so the two never share the
            // data directory at the same time.
            using (var phone = AtLogin())
            {
                LogIn(phone, "admin", "admin123");
                phone.WaitFor(Dashboard);
                dataHome = phone.DataHome;
            }
            // No site or credentials are sent, so reaching the dashboard shows the stored site and
            // token were used.
            using var again = new PhoneProcess("crm", dataHome);
            var seen = again.WaitFor(Dashboard);
            Assert.DoesNotContain("Please Login to Continue", seen);
        }

        [Fact]
        public void LogoutFromSettingsShowsTheLoginPageAgain()
        {
            using var phone = AtLogin();
            LogIn(phone, "admin", "admin123");
            phone.WaitFor(Dashboard);
            phone.Send("tap Menu").Send("tap Settings").Send("tap Logout");
            phone.WaitFor("Please Login to Continue");
            // After logout, a wrong password must still get the error from the login page now on
            // screen.
            LogIn(phone, "admin", "wrong");
            phone.WaitFor("Username or password incorrect");
            // Only the login page on screen answers: the one closed by the first login says nothing.
            Assert.DoesNotContain("Username or password incorrect", phone.Send("tap OK").WaitFor("<Sign In>"));
        }

        [Fact]
        public void ForgotPasswordKeepsTheLoginPageWithoutASiteAndOpensASiteTypedWithItsScheme()
        {
            // Cancel skips the site prompt, so no site is saved, and the forgot link must then
            // show no error.
            using var phone = new PhoneProcess("crm");
            phone.WaitFor("Enter your CRM URL");
            phone.Send("tap Cancel").WaitFor("Please Login to Continue");
            Assert.DoesNotContain("error", phone.Send("tap Forgot your password?").WaitFor("<Forgot your password?>"));

            using var typed = new PhoneProcess("crm");
            typed.WaitFor("Enter your CRM URL");
            typed.Send("type demo.sample-server.example https://" + server.Host).Send("tap Save").WaitFor("Please Login to Continue");
            Assert.Contains("open URI https://" + server.Host + "/", typed.Send("tap Forgot your password?").WaitFor("open URI"));
        }
    }
}
