/*
 * Drives the customer app in a phone process against the shared test server and checks deals,
 * rewards, referrals, reviews and messages through the text each screen shows. Most tests start
 * the app already signed in by passing a seeded customer's token as a start setting, so they skip
 * the login form. One test also acts as staff over the server's HTTP API to redeem a deal, then
 * checks that the customer's history shows it. The review test reads the saved record straight
 * from the server's store to check what the form sent.
 */
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The customer app's deals, rewards, referrals, reviews and messages, on the phone as the app joins them.</summary>
    public class CustomerLoyaltyTests : IClassFixture<ServerFixture>
    {
        // Seeded customers' tokens (their uuids): Jane (120 points, no redemptions), Casey (480 points, a Free Drink redeemed).
        const string Jane = "5d0b3f3e-4c1a-4c9e-9a55-0f1e2d3c4b5a";
        /// <summary>
        /// Seeded customer with 480 points whose redeemed reward shows in the history.
        /// </summary>
        const string Casey = "2f3e4d5c-6b7a-4890-a1b2-c3d4e5f6a763";
        /// <summary>
        /// The seeded Free Coffee deal's uuid; with a customer's token it makes the code the app
        /// shows.
        /// </summary>
        const string FreeCoffee = "3f2b9c1e-8d4a-4f61-9b7e-1a2c3d4e5f01";
        const string ThumbsUp = "\uf164", ThumbsDown = "\uf165";

        readonly ServerFixture server;

        public CustomerLoyaltyTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Starts the app with the customer's token and with registration already offered, so it
        /// opens on the home screen (waited for by its Settings entry) and not on the login form.
        /// </summary>
        PhoneProcess SignedIn(string token)
        {
            var phone = new PhoneProcess("abundance", null, "url=" + server.Host, "user_token=" + token, "registration_offered=True");
            phone.WaitFor("<Settings>");
            return phone;
        }

        // What the CRM app's redeem page sends when the staff scan a customer's deal code.
        void StaffRedeemDeal(string dealUuid, string customer)
        {
            // Logs in as the admin user with a form post, takes the bearer token from the JSON
            // reply, then posts the customer's token as field r to the deal's redeem route; the
            // test fails unless that call succeeds.
            using var http = new HttpClient { BaseAddress = new Uri("https://" + server.Host) };
            var login = http.PostAsync("/api/v2/auth/login", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = "admin", ["password"] = "admin123" })).Result;
            var token = (string)JObject.Parse(login.Content.ReadAsStringAsync().Result)["token"];
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v2/crmobjects/abundance_deal/redeem/by-uuid/" + dealUuid)
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["r"] = customer })
            };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            Assert.True(http.SendAsync(request).Result.IsSuccessStatusCode);
        }

        [Fact]
        public void ADealShowsItsCodeAndSharesAndItsRedemptionByTheStaffShowsInTheHistory()
        {
            using var phone = SignedIn(Jane);
            phone.Send("tap Deals").WaitFor("10% Off a Tune-Up");
            // A deal's code is its uuid and the customer's token joined by a colon.
            phone.Send("tap Free Coffee").WaitFor(FreeCoffee + ":" + Jane);
            // The shared link carries the customer's token as its r parameter, and the phone
            // reports the share as a bracketed line with the deal's title.
            Assert.Contains("[share] Free Coffee With Any Service", phone.Send("tap Share!").WaitFor("?r=" + Jane));
            phone.Send("back").Send("tap History");
            var history = phone.WaitFor("Available Points:");
            // Looks only at the text after the last Deal History heading, so a Free Coffee entry
            // elsewhere on the screen doesn't count.
            Assert.DoesNotContain("<Free Coffee", history.Substring(history.LastIndexOf("Deal History")));

            StaffRedeemDeal(FreeCoffee, Jane);
            // The history is opened again after the redemption so the screen reloads from the
            // server.
            phone.Send("back").Send("tap History").WaitFor("Deal History");
            phone.WaitFor("<Free Coffee With Any Service");
        }

        [Fact]
        public void RewardsShowThePointsEachRewardsCodeAndTheHistory()
        {
            using var phone = SignedIn(Casey);
            var rewards = phone.Send("tap Rewards").WaitFor("<$20 Service Credit");
            // Line endings are reduced to "\n" first so the check holds whether the app's text
            // uses CRLF or LF.
            Assert.Contains("Available Points:\n480", rewards.Replace("\r", ""));
            // Reward codes are made the same way as deal codes: the reward's uuid, a colon, then
            // the customer's token.
            phone.Send("tap Free Drink").WaitFor("e1f2a3b4-7c8d-4e9f-a0b1-5e6f7a8b9c11:" + Casey);
            phone.Send("back").Send("tap History").WaitFor("Reward History");
            phone.WaitFor("<Free Drink");
        }

        [Fact]
        public void RewardsAskASignedOutCustomerToLogInOrRegister()
        {
            // Started without a user token, so the app is signed out.
            using var phone = new PhoneProcess("abundance", null, "url=" + server.Host, "registration_offered=True");
            phone.WaitFor("<Settings>");
            phone.Send("tap Rewards").WaitFor("Login or Register to redeem rewards!");
        }

        [Fact]
        public void ReferralsShowTheNetworksStatesAndRewardsAndANewReferralIsSavedOnceItsRequiredFieldsAreFilled()
        {
            using var phone = SignedIn(Jane);
            phone.Send("tap Referral Rewards").WaitFor("Monthly Reward");
            // The referral rewards screen counts the customer's sold referrals; the seeded data
            // has one.
            phone.WaitFor("Referrals Sold\n1");
            phone.Send("back").Send("tap Referrals").WaitFor("<Tom Baker Sold!>");
            phone.WaitFor("<Rita Moss New>");
            phone.Send("tap New").WaitFor("Who are you referring?");
            // An empty form is refused on the phone before anything is saved.
            phone.Send("tap Submit").WaitFor("Form Validation Failed.");
            phone.Send("tap Ok").Send("type \"First Name\" Ann").Send("type \"Last Name\" Lee").Send("tap Submit");
            phone.WaitFor("<Ann Lee New>");
            // Each referral once: the last row, Tom Baker, ends the list.
            Thread.Sleep(2000);
            // Waits two seconds for any late reload, then requires the sold row to be followed by
            // a blank line and never by another row, which would mean a repeated list.
            Assert.DoesNotContain("<Tom Baker Sold!>\n<", phone.Send("show").WaitFor("<Tom Baker Sold!>\n\n"));
        }

        [Fact]
        public void ThumbsUpOffersTheReviewSitesAndThumbsDownSavesARatedReview()
        {
            using var phone = SignedIn(Jane);
            phone.Send("tap Reviews").WaitFor("How was your experience?");
            phone.Send("tap " + ThumbsUp).WaitFor("<Yelp");
            phone.Send("back").Send("tap Reviews").WaitFor("How was your experience?");
            phone.Send("tap " + ThumbsDown).WaitFor("Tell us what went wrong");
            // Each tap on the empty star fills the next one, so three taps leave three filled
            // stars ahead of an empty one.
            phone.Send("tap ☆").Send("tap ☆").Send("tap ☆").WaitFor("<★>\n<★>\n<★>\n<☆>");
            phone.Send("tap Tell us").WaitFor("<Done>");
            // The description field has no label, so it is typed into by the empty name.
            phone.Send("type \"\" Cold coffee").Send("tap Done").WaitFor("<Submit>");
            var saved = phone.Send("tap Submit").WaitFor("How was your experience?");
            Assert.DoesNotContain("ALERT", saved);
            // The newest record in the review collection is the one just submitted, with the three
            // stars as its rating.
            var review = server.Store.List("abundance_reviews").Last();
            Assert.Equal(3, (int)review["rating"]);
            Assert.Equal("Cold coffee", (string)review["description"]);

            // A Submit refused by the form, then one refused by the server (no rating): its error shows once and the
            // form stays open.
            phone.Send("tap " + ThumbsDown).WaitFor("Tell us what went wrong");
            phone.Send("tap Submit").WaitFor("Form Validation Failed.");
            phone.Send("tap Ok").Send("tap Tell us").WaitFor("<Done>");
            phone.Send("type \"\" No stars").Send("tap Done").WaitFor("<Submit>");
            // A description with no stars passes the phone's check, so the server's refusal for
            // the missing rating shows.
            phone.Send("tap Submit").WaitFor("The rating must be between 1 and 5.");
            phone.Send("tap Ok");
            // After the alert is closed and a second has passed, the form must still be open, with
            // no further alert and no return to the first review screen.
            Thread.Sleep(1000);
            var form = phone.Send("show").WaitFor("<Submit>");
            Assert.DoesNotContain("ALERT", form);
            Assert.DoesNotContain("How was your experience?", form);
        }

        [Fact]
        public void AMessageOpensItsThreadIsMarkedReadAndTakesAReply()
        {
            using var phone = SignedIn(Jane);
            // The home entry counts unread messages, two at the start.
            phone.WaitFor("<Messages 2>");
            phone.Send("tap Messages").WaitFor("<Your tune-up is due New");
            phone.WaitFor("<Holiday hours New");
            phone.Send("tap Your tune-up").WaitFor("Reply here to pick a day.");
            // The ampersand checks that the reply keeps its full text when it is sent.
            phone.Send("type Reply Tuesday works & thanks").Send("tap Reply").WaitFor("<Tuesday works");
            // Opening a message marks it read, so its state moves from New to Published.
            phone.Send("back").WaitFor("<Your tune-up is due Published");
            // Opened again, the thread shows the reply as the server holds it.
            phone.Send("tap Your tune-up").WaitFor("<Tuesday works & thanks ");
            phone.Send("back").WaitFor("<Your tune-up is due Published");
            // With one of the two messages read, the home count drops to 1.
            phone.Send("back").WaitFor("<Messages 1>");
        }
    }
}
