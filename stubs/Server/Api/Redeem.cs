// Stand-in for the CRM server: CRM staff redeeming a loyalty customer's deal or reward by its
// scanned code (server-api.md 4.6: C24/C26 view by uuid, C25/C27 redeem by uuid; the code is
// "{uuid}" or "{uuid}:{customer uuid}", the app sends the customer part as `r`).
// Loyalty data shared with the customer app's endpoints: records abundance_deal and
// abundance_reward; top-level lists abundance_users (the customers: uuid, available_points, ...),
// abundance_deal_redemptions and abundance_reward_redemptions (one row per redemption, with the
// CRM user who redeemed it as redeemed_by).
// Storage shape (the customer app's endpoints read these rows as the member's history; keep it stable):
//   abundance_deal_redemptions[]:   {id, abundance_deal_id, abundance_user_id (0 = no customer in the
//                                    code), redemption_type "in_store", reward_type, reward_amount
//                                    (points credited), redeemed_by (CRM user id), created_at, updated_at}
//   abundance_reward_redemptions[]: {id, abundance_reward_id, abundance_user_id, redemption_type,
//                                    redemption_amount (points spent), redeemed_by, created_at, updated_at}
//   abundance_users[].available_points: raised by a points deal's reward_amount, lowered by a reward's cost.
using Newtonsoft.Json.Linq;

namespace Server
{
    static class RedeemApi
    {
        public const string Users = "abundance_users";
        public const string DealRedemptions = "abundance_deal_redemptions";
        public const string RewardRedemptions = "abundance_reward_redemptions";

        public static void Map(WebApplication app, Store store)
        {
            // C24: the deal with that uuid.
            app.MapPost("/api/v2/crmobjects/abundance_deal/view/by-uuid/{uuid}", (HttpContext ctx, string uuid) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var deal = ByUuid(store, "abundance_deal", uuid);
                if (deal == null)
                    return Reply.NotFound("No deal matches this code");
                return Reply.Json(store.Present("abundance_deal", deal));
            });

            // C26: the reward with that uuid.
            app.MapPost("/api/v2/crmobjects/abundance_reward/view/by-uuid/{uuid}", (HttpContext ctx, string uuid) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var reward = ByUuid(store, "abundance_reward", uuid);
                if (reward == null)
                    return Reply.NotFound("No reward matches this code");
                return Reply.Json(store.Present("abundance_reward", reward));
            });

            // C25: records the redemption of an active deal and credits the customer (if the code
            // names one) with the deal's reward_amount of points. A single_use deal is redeemed
            // once per customer (once in all without a customer).
            app.MapPost("/api/v2/crmobjects/abundance_deal/redeem/by-uuid/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var staff = store.CurrentUser(ctx);
                if (staff == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var deal = ByUuid(store, "abundance_deal", uuid);
                if (deal == null)
                    return Reply.NotFound("No deal matches this code");
                var inactive = Inactive(deal, "deal");
                if (inactive != null)
                    return Reply.Error(422, inactive);
                JObject customer = null;
                if (form["r"].Trim().Length > 0)
                {
                    customer = Customer(store, form["r"]);
                    if (customer == null)
                        return Reply.NotFound("No customer matches this code");
                }
                int dealId = Store.Int(deal["id"]);
                int customerId = customer == null ? 0 : Store.Int(customer["id"]);
                var redemptions = store.List(DealRedemptions);
                if (IsTrue(deal["single_use"]) && redemptions.OfType<JObject>().Any(r =>
                        Store.Int(r["abundance_deal_id"]) == dealId && Store.Int(r["abundance_user_id"]) == customerId))
                    return Reply.Error(409, customer == null
                        ? "This deal has already been redeemed"
                        : "This deal has already been redeemed by " + Name(customer));

                var rewardType = Store.Text(deal["reward_type"]);
                int amount = Store.Int(deal["reward_amount"]);
                var now = Store.Now();
                var redemption = new JObject
                {
                    ["id"] = Store.NextId(redemptions),
                    ["abundance_deal_id"] = dealId,
                    ["abundance_user_id"] = customerId,
                    ["redemption_type"] = "in_store",
                    ["reward_type"] = rewardType,
                    ["reward_amount"] = customer == null ? 0 : amount,
                    ["redeemed_by"] = Store.Int(staff["id"]),
                    ["created_at"] = now,
                    ["updated_at"] = now
                };
                redemptions.Add(redemption);
                if (customer != null && rewardType == "points")
                    customer["available_points"] = Store.Int(customer["available_points"]) + amount;
                return Reply.Json(Answer("Deal Redeemed", redemption, customer));
            });

            // C27: a customer with enough points redeems an active reward: the points drop by its
            // redemption_cost. A single_use reward is redeemed once per customer.
            app.MapPost("/api/v2/crmobjects/abundance_reward/redeem/by-uuid/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var staff = store.CurrentUser(ctx);
                if (staff == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var reward = ByUuid(store, "abundance_reward", uuid);
                if (reward == null)
                    return Reply.NotFound("No reward matches this code");
                var inactive = Inactive(reward, "reward");
                if (inactive != null)
                    return Reply.Error(422, inactive);
                if (form["r"].Trim().Length == 0)
                    return Reply.Error(422, "Scan the customer's reward code: it names the customer who redeems it");
                var customer = Customer(store, form["r"]);
                if (customer == null)
                    return Reply.NotFound("No customer matches this code");
                int rewardId = Store.Int(reward["id"]);
                int customerId = Store.Int(customer["id"]);
                var redemptions = store.List(RewardRedemptions);
                if (IsTrue(reward["single_use"]) && redemptions.OfType<JObject>().Any(r =>
                        Store.Int(r["abundance_reward_id"]) == rewardId && Store.Int(r["abundance_user_id"]) == customerId))
                    return Reply.Error(409, "This reward has already been redeemed by " + Name(customer));
                int cost = Store.Int(reward["redemption_cost"]);
                int points = Store.Int(customer["available_points"]);
                if (points < cost)
                    return Reply.Error(422, Name(customer) + " has " + points + " points; this reward needs " + cost);

                var now = Store.Now();
                var redemption = new JObject
                {
                    ["id"] = Store.NextId(redemptions),
                    ["abundance_reward_id"] = rewardId,
                    ["abundance_user_id"] = customerId,
                    ["redemption_type"] = Store.Text(reward["redemption_type"]),
                    ["redemption_amount"] = cost,
                    ["redeemed_by"] = Store.Int(staff["id"]),
                    ["created_at"] = now,
                    ["updated_at"] = now
                };
                redemptions.Add(redemption);
                customer["available_points"] = points - cost;
                return Reply.Json(Answer("Reward Redeemed", redemption, customer));
            });
        }

        static JObject ByUuid(Store store, string slug, string uuid)
        {
            return store.Records(slug).OfType<JObject>().FirstOrDefault(r =>
                !Store.IsDeleted(r) && string.Equals(Store.Text(r["uuid"]), uuid?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        static JObject Customer(Store store, string uuid)
        {
            return store.List(Users).OfType<JObject>().FirstOrDefault(u =>
                string.Equals(Store.Text(u["uuid"]), uuid.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Why the deal or reward can't be redeemed now (available_at ≤ now &lt; expires_at), or null.</summary>
        static string Inactive(JObject record, string what)
        {
            var now = DateTime.UtcNow;
            if (Store.TryDate(Store.Text(record["available_at"]), out var from) && now < from)
                return "This " + what + " is not available until " + Store.DateText(Store.Text(record["available_at"]));
            if (Store.TryDate(Store.Text(record["expires_at"]), out var until) && now >= until)
                return "This " + what + " expired on " + Store.DateText(Store.Text(record["expires_at"]));
            return null;
        }

        static bool IsTrue(JToken token) => token != null && (token.Type == JTokenType.Boolean ? (bool)token : Store.Int(token) == 1);

        static string Name(JObject customer) => (Store.Text(customer["first_name"]) + " " + Store.Text(customer["last_name"])).Trim();

        static JObject Answer(string message, JObject redemption, JObject customer)
        {
            return new JObject
            {
                ["message"] = message,
                ["redemption"] = redemption.DeepClone(),
                ["available_points"] = customer == null ? JValue.CreateNull() : customer["available_points"]
            };
        }
    }
}
