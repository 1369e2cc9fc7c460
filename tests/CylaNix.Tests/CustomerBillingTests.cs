/*
 * Drives the customer app through a phone process signed in against a test server, and checks
 * booking, invoice payment and location screens by waiting for the text each step should show. The
 * first class signs in a fresh phone for each test on a shared server, and card payments there end
 * in a decline. The second class shares one signed-in Handset, with its own server, across all its
 * tests. Each of its tests switches card acceptance on in the constructor and off in Dispose, then
 * backs the phone out to the start screen so the next test begins from the same place.
 */
using Phone;
using Stripe;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The customer app's appointments, invoices and locations, on the phone as the app joins them.</summary>
    public class CustomerBillingTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Row prefixes in the calendar: a slot row starts with Calendar, and after a paid booking
        /// the same slot starts with CalendarCheck, as the accepted-card test checks.
        /// </summary>
        internal const string Calendar = "\uf133", CalendarCheck = "\uf274";

        readonly ServerFixture server;

        public CustomerBillingTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Starts a new phone process for each call and logs in through the form, returning only
        /// once the home screen's Appointments entry shows, so callers can tap straight away.
        /// </summary>
        PhoneProcess SignedIn()
        {
            var phone = new PhoneProcess("abundance", null, "url=" + server.Host);
            phone.WaitFor("Join Galsaren Rewards");
            phone.Send("tap Login").WaitFor("eMail Address");
            phone.Send("type eMail jane@example.com").Send("type Password jane123").Send("tap Login");
            phone.WaitFor("<Appointments>");
            return phone;
        }

        /// <summary>A slot's row text in the calendar: next week's Monday at the hour.</summary>
        internal static string NextMonday(int hour)
        {
            // DayOfWeek counts from Sunday as 0, so adding 8 minus it always lands on the Monday
            // of the following Sunday-started week: on a Wednesday (3) that is 5 days ahead, on a
            // Monday (1) 7 days, on a Sunday (0) 8 days.
            var monday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek + 8).AddHours(hour);
            // For hour 9 this gives the row text "Mon MM/dd 09:00 AM - 10:00 AM", with the
            // one-hour slot's end after the dash; the text follows the current culture's day and
            // AM/PM names.
            return monday.ToString("ddd MM/dd hh:mm tt") + " - " + monday.AddHours(1).ToString("hh:mm tt");
        }

        [Fact]
        public void NextWeeksFreeSlotAsksForTheCardAndShowsTheDecline()
        {
            using var phone = SignedIn();
            phone.Send("tap Appointments").WaitFor("Select the nearest open appointment time.");
            // Next moves the calendar one week on, where the Monday 9 o'clock slot is still free.
            phone.Send("tap Next").WaitFor(Calendar + " " + NextMonday(9));
            phone.Send("tap " + NextMonday(9)).WaitFor("Confirm Appointment");
            phone.Send("tap Confirm").WaitFor("Payment Required");
            phone.Send("type card 4242424242424242").Send("type Expiration 12/2030").Send("type CVV 123");
            // Card acceptance is off in this class, so a complete payment form still ends in the
            // decline message.
            phone.Send("tap Submit Payment").WaitFor("Payment Failed!: Your card was declined.");
        }

        [Fact]
        public void UnpaidInvoicesWithTheirItemsAndPayChecksTheCardThenShowsTheDecline()
        {
            using var phone = SignedIn();
            // The home entry carries the count of unpaid invoices, here 2.
            phone.WaitFor("<Invoices 2>");
            var list = phone.Send("tap Invoices").WaitFor("Invoice #1002");
            Assert.Contains("Invoice #1001", list);
            // Only unpaid invoices are listed, so #1003 must be missing.
            Assert.DoesNotContain("Invoice #1003", list);
            phone.Send("tap Invoice #1001").WaitFor("Hedge trimming");
            phone.WaitFor("100.00");
            // Submitting the empty payment form gives a client-side error before anything is sent.
            phone.Send("tap Pay Invoice").Send("tap Submit Payment").WaitFor("Please enter all payment information");
            phone.Send("tap Ok").Send("type card 4242424242424242").Send("type Expiration 12/30").Send("type CVV 123");
            // A two-digit year is refused; only the MM/YYYY form passes on to the payment attempt.
            phone.Send("tap Submit Payment").WaitFor("Expiration date not in the correct format: MM/YYYY");
            phone.Send("tap Ok").Send("type Expiration 12/2030");
            phone.Send("tap Submit Payment").WaitFor("Payment Failed!: Your card was declined.");
        }

        [Fact]
        public void LocationPinsOpenTheirHoursAndHandDirectionsAndCallsToThePhone()
        {
            using var phone = SignedIn();
            phone.Send("tap Locations").WaitFor("Galsaren Garden Center");
            phone.Send("tap Galsaren Downtown").WaitFor("Thursday");
            // The phone process reports the navigation and call hand-offs as bracketed lines
            // instead of opening other apps.
            phone.Send("tap Get Directions!").WaitFor("[maps] navigate to Galsaren Downtown");
            phone.Send("tap Call Us!").WaitFor("[phone] call 5550102000");
        }
    }

    /// <summary>
    /// A signed-in customer-app phone in this test process with its own server, so a test's own call can set the card
    /// stand-in to accept.
    /// </summary>
    public sealed class AcceptedCardPhone : IDisposable
    {
        public ServerFixture Server { get; } = new ServerFixture();
        public Handset Phone { get; }

        public AcceptedCardPhone()
        {
            // Gives this process a fresh data directory under the temp path before the handset
            // starts, so it doesn't pick up data stored by another run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "cylanix-phone-" + Guid.NewGuid().ToString("N")));
            Phone = Handset.Start("abundance", "url=" + Server.Host);
            // Login waits get a longer timeout here, since this is the first start of the handset
            // and its server.
            Phone.WaitFor("Join Galsaren Rewards", 30000);
            Phone.Tap("Login");
            Phone.WaitFor("eMail Address");
            Phone.Type("eMail", "jane@example.com");
            Phone.Type("Password", "jane123");
            Phone.Tap("Login");
            Phone.WaitFor("<Appointments>", 30000);
        }

        public void Dispose()
        {
            Phone.Quit();
            Server.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds a new instance for every test, so the constructor and Dispose run around each
    /// test while the fixture's phone and server stay shared by all of them.
    /// </summary>
    public class CustomerBillingAcceptedCardTests : IClassFixture<AcceptedCardPhone>, IDisposable
    {
        readonly Handset phone;

        public CustomerBillingAcceptedCardTests(AcceptedCardPhone fixture)
        {
            phone = fixture.Phone;
            // Applies only for this test and is turned off again in Dispose.
            StripeTokenService.AcceptForTests(true);
        }

        public void Dispose()
        {
            StripeTokenService.AcceptForTests(false);
            // Presses back at most five times, half a second apart, and stops as soon as the
            // screen text starts with the home heading, so a test that fails part way still leaves
            // the shared phone where the next test expects it.
            for (int i = 0; i < 5 && !phone.Show().StartsWith("GALSAREN"); i++)
            {
                phone.Back();
                Thread.Sleep(500);
            }
        }

        void PayWithCard()
        {
            phone.Type("card", "4242424242424242");
            phone.Type("Expiration", "12/2030");
            phone.Type("CVV", "123");
            phone.Tap("Submit Payment");
        }

        [Fact]
        public void APaidBookingTakesTheSlotAndCancellingItFreesIt()
        {
            // The 10 o'clock slot on next week's Monday, from the NextMonday helper.
            string slot = CustomerBillingTests.NextMonday(10);
            phone.Tap("Appointments");
            phone.WaitFor("Select the nearest open appointment time.");
            phone.Tap("Next");
            phone.WaitFor(CustomerBillingTests.Calendar + " " + slot);
            phone.Tap(slot);
            phone.WaitFor("Confirm Appointment");
            phone.Tap("Confirm");
            phone.WaitFor("Payment Required");
            PayWithCard();
            phone.WaitFor("Appointment Reserved!");
            phone.Tap("Close");
            // A booked slot shows with the CalendarCheck prefix in place of Calendar.
            phone.WaitFor(CustomerBillingTests.CalendarCheck + " " + slot);
            phone.Tap(slot);
            phone.WaitFor("Cancel Appointment");
            phone.Tap("Cancel Appointment");
            phone.WaitFor("Are you sure?");
            phone.Tap("Yes");
            // Once cancelled, the slot is shown as open again with the plain Calendar prefix.
            phone.WaitFor(CustomerBillingTests.Calendar + " " + slot);
        }

        [Fact]
        public void APaidInvoiceHasNoBalanceAndLeavesTheUnpaidList()
        {
            phone.Tap("Invoices");
            phone.WaitFor("Invoice #1002");
            phone.Tap("Invoice #1002");
            phone.WaitFor("64.50");
            phone.Tap("Pay Invoice");
            PayWithCard();
            // The paid invoice shows its total, and the balance drops to 0.00.
            phone.WaitFor("Total");
            phone.WaitFor("0.00");
            phone.Back();
            // The unpaid list may still show the paid invoice until it reloads, so it is polled
            // for up to 15 seconds before the final checks.
            var until = DateTime.UtcNow.AddSeconds(15);
            while (phone.Show().Contains("Invoice #1002") && DateTime.UtcNow < until)
                Thread.Sleep(100);
            // Invoice #1001 is still unpaid and must stay in the list; only the one just paid
            // leaves it.
            Assert.Contains("Invoice #1001", phone.WaitFor("Invoice #1001"));
            Assert.DoesNotContain("Invoice #1002", phone.Show());
        }
    }
}
