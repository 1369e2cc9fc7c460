/*
 * Drives the CRM app as admin to the Abundance dashboard, scans deal and reward codes and redeems
 * them, then logs in as the customer over the mobile API to check what the server stored.
 * Dashboard gives each test a fresh admin phone on the dashboard, and Customer reads back the
 * member record as JSON. A redeemable code is the item uuid, a colon, then the customer uuid. Both
 * tests share one server through the class fixture; one redeems for Jane and the other for Jamie,
 * so neither sees the other's points.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM module Abundance: the loyalty dashboard and redeeming a customer's scanned deal or reward code.</summary>
    public class LoyaltyRedeemTests : IClassFixture<ServerFixture>
    {
        // Seed codes (seed/loyalty.json, seed/abundance.json): deals, rewards and customers by uuid.
        const string TuneUpDeal = "7c41d2a9-5e3b-4b8f-a6d1-2b3c4d5e6f02", FreeDrink = "e1f2a3b4-7c8d-4e9f-a0b1-5e6f7a8b9c11",
            ServiceCredit = "f2a3b4c5-8d9e-4fa0-b1c2-6f7a8b9c0d12", Jane = "5d0b3f3e-4c1a-4c9e-9a55-0f1e2d3c4b5a",
            Jamie = "5d0c8a52-2f4e-4c1b-9a77-6b1f0e2d3c41";

        readonly ServerFixture server;

        public LoyaltyRedeemTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Callers hold the returned phone with using, so disposing it sends quit to the app.
        /// </summary>
        PhoneProcess Dashboard()
        {
            var phone = PhoneProcess.CrmAdmin(server.Host);
            phone.Send("tap Menu").WaitFor("Abundance");
            phone.Send("tap Abundance").WaitFor("Welcome to Abundance");
            return phone;
        }

        // The member as the customer app gets it at login (points, deal and reward history).
        JObject Customer(string email, string password)
        {
            using var http = new HttpClient();
            // Posts a form to the mobile login endpoint and blocks on Result so the test stays
            // synchronous. The whole reply body is parsed and returned, and the tests read
            // available_points and the redemption arrays from it.
            var answer = http.PostAsync("https://" + server.Host + "/api/v2/mobile/abundance/user/login", new FormUrlEncodedContent(
                new Dictionary<string, string> { ["email"] = email, ["password"] = password, ["install-id"] = "" })).Result;
            return JObject.Parse(answer.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ARedeemedDealCodeIsRecordedInTheCustomersDealHistory()
        {
            using var phone = Dashboard();
            phone.Send("tap Loyalty Deals").WaitFor("Free Coffee With Any Service");
            // A WaitFor with no Send before it starts at the current end of the output, so this
            // waits for a fresh screen that holds the Redeem button.
            phone.WaitFor("<Redeem>");
            phone.Send("tap Redeem").WaitFor("<Scan>");
            // A code that matches nothing shows the server's message and leaves the page ready for the next scan.
            phone.Send("scan 00000000-0000-4000-8000-000000000000").Send("tap Scan").WaitFor("No deal matches this code");
            // Close dismisses the message. The scan then pairs the deal with Jane, and the app
            // shows the deal's description before Redeem commits it.
            phone.Send("tap Close").Send("scan " + TuneUpDeal + ":" + Jane).Send("tap Scan").WaitFor("Ten percent off a seasonal tune-up");
            phone.Send("tap Redeem").WaitFor("Deal Redeemed!");

            var jane = Customer("jane@example.com", "jane123");
            // The history entry is matched by the deal's listed name, which differs from the
            // description shown on scan.
            Assert.Contains(jane["deal_redemptions"], r => (string)r["deal"]["name"] == "10% Off a Tune-Up");
            Assert.Equal(145, (int)jane["available_points"]);
        }

        [Fact]
        public void ARedeemedRewardCostsItsPointsAndAnUnaffordableOrUnknownCodeShowsTheServersMessage()
        {
            using var phone = Dashboard();
            phone.Send("tap Loyalty Rewards").WaitFor("$20 Service Credit");
            phone.WaitFor("<Redeem>");
            phone.Send("tap Redeem").WaitFor("<Scan>");
            phone.Send("scan " + FreeDrink + ":" + Jamie).Send("tap Scan").WaitFor("A drink of your choice");
            phone.Send("tap Redeem").WaitFor("Reward Redeemed!");

            phone.Send("back").WaitFor("<Last Year's Hat");
            phone.Send("tap Redeem").WaitFor("<Scan>");
            phone.Send("scan " + ServiceCredit + ":" + Jamie).Send("tap Scan").WaitFor("Twenty dollars off");
            // At 70 points against the 200 this reward needs, the server refuses, and the app
            // shows the server's own text.
            phone.Send("tap Redeem").WaitFor("Jamie Rivera has 70 points; this reward needs 200");

            phone.Send("tap Close").Send("back").WaitFor("<Last Year's Hat");
            phone.Send("tap Redeem").WaitFor("<Scan>");
            phone.Send("scan 00000000-0000-4000-8000-000000000000:" + Jamie).Send("tap Scan").WaitFor("No reward matches this code");
            // Scanning the drink again only shows its description, and Redeem is not tapped. Jamie
            // therefore keeps exactly one reward redemption.
            phone.Send("tap Close").Send("scan " + FreeDrink + ":" + Jamie).Send("tap Scan").WaitFor("A drink of your choice");

            var jamie = Customer("jamie@customer.example", "jamie123");
            // Still 70 after the free drink: the refused credit and the unknown code took no
            // points.
            Assert.Equal(70, (int)jamie["available_points"]);
            Assert.Single(jamie["reward_redemptions"]);
        }
    }
}
