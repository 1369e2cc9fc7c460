// Stand-in for the CRM server: the customer app's start and member endpoints (server-api.md
// section 5: D20 app config, D1 user (also the token check, D21), D2 login, D3 register,
// D4 notification settings, D22 notification token, D19 contact log).
// Data: `abundance_config` (the config as sent), `abundance_users` (members with passwords),
// `abundance_user_defaults` (values a new member starts with, and a member without them is sent),
// `abundance_contact_log`.
// A member's redemptions are read from `abundance_deal_redemptions` / `abundance_reward_redemptions`
// (by abundance_user_id, with the deal/reward record nested), the unread count from the
// `abundance_message` records addressed to the member, the unpaid count from `invoice` records
// with the member's abundance_user_id.
using Newtonsoft.Json.Linq;

namespace Server
{
    static class CustomerApi
    {
        const string Base = "/api/v2/mobile/abundance";

        // Member fields the app never gets back.
        static readonly string[] Private = { "password", "install_ids", "notification_tokens" };

        public static void Map(WebApplication app, Store store)
        {
            // D20: the app config, no token.
            app.MapGet(Base + "/config", () => Reply.Json(store.Map("abundance_config")));

            // D1 (and the token check): token → the member, 404 for an unknown token.
            app.MapPost(Base + "/user", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                return Reply.Json(Present(store, user));
            });

            // D2: email, password, install-id → the member (with uuid), or 0.
            app.MapPost(Base + "/user/login", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByEmail(store, form["email"]);
                if (user == null || form["password"].Length == 0 || Store.Text(user["password"]) != form["password"])
                    return Reply.Json(new JValue(0));
                AddInstallId(user, form["install-id"]);
                return Reply.Json(Present(store, user));
            });

            // D3: first_name, last_name, email, password, install-id → the new member; 422 when a
            // field is missing or the email is taken.
            app.MapPost(Base + "/user/register", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                foreach (var key in new[] { "first_name", "last_name", "email", "password" })
                    if (form[key].Length == 0)
                        return Reply.Error(422, "The " + key.Replace('_', ' ') + " field is required.");
                if (FindByEmail(store, form["email"]) != null)
                    return Reply.Error(422, "The email has already been taken.");

                var users = store.List("abundance_users");
                var user = (JObject)store.Map("abundance_user_defaults").DeepClone();
                user["id"] = Store.NextId(users);
                user["uuid"] = Guid.NewGuid().ToString();
                user["first_name"] = form["first_name"];
                user["last_name"] = form["last_name"];
                user["email"] = form["email"];
                user["password"] = form["password"];
                user["available_points"] = 0;
                user["install_ids"] = new JArray();
                user["notification_tokens"] = new JArray();
                user["created_at"] = Store.Now();
                AddInstallId(user, form["install-id"]);
                users.Add(user);
                return Reply.Json(Present(store, user));
            });

            // D4: user-token and notify_{kind}=0|1 for the member's notify_* fields.
            app.MapPost(Base + "/user/notification-settings", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                foreach (var field in form.Data.Properties().Select(p => p.Name).Where(n => n.StartsWith("notify_")))
                {
                    if (user[field] == null)
                        return Reply.Error(422, "Unknown notification " + field + ".");
                    user[field] = form.Int(field) == 1 ? 1 : 0;
                }
                return Reply.Json(new JObject { ["message"] = "Notification settings saved" });
            });

            // D22: user-token, install-id, notification-token: one push token per install.
            app.MapPost(Base + "/user/notification-token", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                if (user["notification_tokens"] is not JArray tokens)
                    user["notification_tokens"] = tokens = new JArray();
                foreach (var old in tokens.OfType<JObject>().Where(t => Store.Text(t["install_id"]) == form["install-id"]).ToList())
                    old.Remove();
                tokens.Add(new JObject { ["install_id"] = form["install-id"], ["token"] = form["notification-token"] });
                return Reply.Json(new JObject { ["message"] = "Notification token saved" });
            });

            // D19: a contact action (phone, email or web), with the member when the token is known.
            app.MapPost(Base + "/contact/log-action/{type}", async (HttpContext ctx, string type) =>
            {
                if (type != "phone" && type != "email" && type != "web")
                    return Reply.NotFound("Unknown contact action");
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["user-token"]);
                var log = store.List("abundance_contact_log");
                var entry = new JObject
                {
                    ["id"] = Store.NextId(log),
                    ["abundance_user_id"] = user == null ? 0 : Store.Int(user["id"]),
                    ["type"] = type,
                    ["created_at"] = Store.Now()
                };
                log.Add(entry);
                return Reply.Json(entry);
            });
        }

        public static JObject FindByToken(Store store, string token)
        {
            if (string.IsNullOrEmpty(token))
                return null;
            return store.List("abundance_users").OfType<JObject>().FirstOrDefault(u => Store.Text(u["uuid"]) == token);
        }

        static JObject FindByEmail(Store store, string email)
        {
            if (string.IsNullOrEmpty(email))
                return null;
            return store.List("abundance_users").OfType<JObject>().FirstOrDefault(u =>
                string.Equals(Store.Text(u["email"]), email, StringComparison.OrdinalIgnoreCase));
        }

        static void AddInstallId(JObject user, string installId)
        {
            if (user["install_ids"] is not JArray ids)
                user["install_ids"] = ids = new JArray();
            if (installId.Length > 0 && !ids.Any(i => Store.Text(i) == installId))
                ids.Add(installId);
        }

        /// <summary>
        /// The A_USER shape: the stored member over the member defaults, without its private fields,
        /// plus its redemptions and the unread message and unpaid invoice counts.
        /// </summary>
        public static JObject Present(Store store, JObject user)
        {
            var result = (JObject)store.Map("abundance_user_defaults").DeepClone();
            result.Merge(user.DeepClone(), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            foreach (var key in Private)
                result.Remove(key);
            int id = Store.Int(user["id"]);
            result["deal_redemptions"] = Redemptions(store, "abundance_deal_redemptions", id, "abundance_deal_id", "abundance_deal", "deal");
            result["reward_redemptions"] = Redemptions(store, "abundance_reward_redemptions", id, "abundance_reward_id", "abundance_reward", "reward");
            result["unread_notification_count"] = store.Records("abundance_message").OfType<JObject>().Count(m =>
                !Store.IsDeleted(m) && Store.Text(m["recipient_type"]) == "abundance_user" && Store.Int(m["recipient"]) == id &&
                Store.Int(m["is_read"]) == 0);
            result["unpaid_invoice_count"] = store.Records("invoice").OfType<JObject>().Count(i =>
                !Store.IsDeleted(i) && Store.Int(i["abundance_user_id"]) == id &&
                Store.Int(i["is_paid"]) == 0);
            return result;
        }

        static JArray Redemptions(Store store, string list, int userId, string idKey, string slug, string nested)
        {
            var result = new JArray();
            foreach (var redemption in store.List(list).OfType<JObject>().Where(r => Store.Int(r["abundance_user_id"]) == userId))
            {
                var item = (JObject)redemption.DeepClone();
                var record = store.FindRecord(slug, Store.Int(redemption[idKey]), true);
                item[nested] = record == null ? null : store.Present(slug, record);
                result.Add(item);
            }
            return result;
        }
    }
}
