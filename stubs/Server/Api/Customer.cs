// Stand-in for the CRM server: the customer app's start and member endpoints (server-api.md
// section 5: D20 app config, D1 user (also the token check, D21), D2 login, D3 register,
// D4 notification settings, D22 notification token, D19 contact log) and its loyalty pages
// (D23 deals, D14 rewards, D5-D8 messages, D9-D11 and D27 referrals, D12-D13 reviews).
// Data: `abundance_config` (the config as sent), `abundance_users` (members with passwords),
// `abundance_user_defaults` (values a new member starts with, and a member without them is sent),
// `abundance_contact_log`, `abundance_forms` (the referral and review forms; fields named by id),
// `abundance_message_replies` (thread replies), `abundance_reviews`, `abundance_referral_program`
// (reward per sold referral and the statistics' pictures).
// Messages are `abundance_message` records: recipient_type "abundance_user" with the member's id
// as recipient (is_read on the record), or any other recipient_type for every member (read_by
// holds the members who read it). Referrals are `lead` records with the referring member's
// abundance_user_id; their states are the lead statuses named by the referrals module settings.
// A member's redemptions are read from `abundance_deal_redemptions` / `abundance_reward_redemptions`
// (by abundance_user_id, with the deal/reward record nested), the unread count from the
// `abundance_message` records the member sees, the unpaid count from `invoice` records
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
                    // The app posts the invoice switch as notify_invoice; the member keeps it as notify_invoices.
                    var name = field == "notify_invoice" ? "notify_invoices" : field;
                    if (user[name] == null)
                        return Reply.Error(422, "Unknown notification " + field + ".");
                    user[name] = form.Int(field) == 1 ? 1 : 0;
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

            // D23: the deals available now (available_at <= now < expires_at), no token.
            app.MapGet(Base + "/deals", () =>
                Reply.Json(new JArray(Active(store, "abundance_deal").Select(d => store.Present("abundance_deal", d)))));

            // D14: the rewards available now, no token.
            app.MapGet(Base + "/rewards", () =>
                Reply.Json(new JArray(Active(store, "abundance_reward").Select(r => store.Present("abundance_reward", r)))));

            // D5: the member's messages (addressed to them, and those for every member), newest first.
            app.MapGet(Base + "/messages", (HttpContext ctx) =>
            {
                var user = FindByToken(store, Form.Query(ctx.Request)["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                int id = Store.Int(user["id"]);
                var messages = Messages(store, id)
                    .OrderByDescending(m => Store.Text(m["published_at"] ?? m["created_at"]), StringComparer.Ordinal)
                    .Select(m =>
                    {
                        var message = store.Present("abundance_message", m);
                        message.Remove("read_by");
                        message["is_read"] = IsRead(m, id);
                        return message;
                    });
                return Reply.Json(new JArray(messages));
            });

            // D6: the replies of one of the member's messages, oldest first.
            app.MapPost(Base + "/messages/replies/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var form = await Form.Read(ctx.Request);
                var (user, message, error) = MemberMessage(store, form["user-token"], uuid);
                if (error != null)
                    return error;
                int messageId = Store.Int(message["id"]);
                var replies = store.List("abundance_message_replies").OfType<JObject>()
                    .Where(r => Store.Int(r["message_id"]) == messageId)
                    .OrderBy(r => Store.Text(r["created_at"]), StringComparer.Ordinal);
                return Reply.Json(new JArray(replies.Select(r => r.DeepClone())));
            });

            // D7: marks one of the member's messages read.
            app.MapPost(Base + "/messages/mark-read/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var form = await Form.Read(ctx.Request);
                var (user, message, error) = MemberMessage(store, form["user-token"], uuid);
                if (error != null)
                    return error;
                int id = Store.Int(user["id"]);
                if (IsDirect(message))
                    message["is_read"] = true;
                else
                {
                    if (message["read_by"] is not JArray readBy)
                        message["read_by"] = readBy = new JArray();
                    if (!readBy.Any(r => Store.Int(r) == id))
                        readBy.Add(id);
                }
                return Reply.Json(new JObject { ["message"] = "Message marked read" });
            });

            // D8: the member's reply to a message addressed to them.
            app.MapPost(Base + "/messages/reply/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var form = await Form.Read(ctx.Request);
                var (user, message, error) = MemberMessage(store, form["user-token"], uuid);
                if (error != null)
                    return error;
                if (!IsDirect(message))
                    return Reply.Error(422, "This message takes no replies.");
                if (form["message"].Trim().Length == 0)
                    return Reply.Error(422, "The message field is required.");
                var replies = store.List("abundance_message_replies");
                var reply = new JObject
                {
                    ["id"] = Store.NextId(replies),
                    ["source_id"] = Store.Int(user["id"]),
                    ["source_type"] = "abundance_user",
                    ["message_id"] = Store.Int(message["id"]),
                    ["message"] = form["message"],
                    ["created_at"] = Store.Now()
                };
                replies.Add(reply);
                return Reply.Json(reply);
            });

            // D9: the leads the member referred.
            app.MapGet(Base + "/leads/network", (HttpContext ctx) =>
            {
                var user = FindByToken(store, Form.Query(ctx.Request)["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                return Reply.Json(new JArray(Referred(store, Store.Int(user["id"]))
                    .OrderByDescending(l => Store.Text(l["created_at"]), StringComparer.Ordinal)
                    .Select(l => store.Present("lead", l))));
            });

            // D27: the member's referral statistics: referrals submitted, sold, and this month's
            // reward (the program's reward per referral sold this month).
            app.MapGet(Base + "/leads/stats", (HttpContext ctx) =>
            {
                var user = FindByToken(store, Form.Query(ctx.Request)["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                var program = store.Map("abundance_referral_program");
                var referrals = Referred(store, Store.Int(user["id"])).ToList();
                int soldStatus = Store.ParseInt(Setting(store, "referrals", "sold_status"));
                var sold = referrals.Where(l => Store.Int(l["status"]) == soldStatus).ToList();
                var monthStart = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
                int soldThisMonth = sold.Count(l => Store.TryDate(Store.Text(l["updated_at"]), out var at) && at >= monthStart);
                return Reply.Json(new JObject
                {
                    ["referrals_submitted"] = referrals.Count,
                    ["referrals_sold"] = sold.Count,
                    ["monthly_reward"] = soldThisMonth * (double)(program["reward_per_sale"] ?? 0),
                    ["referrals_submitted_image"] = program["referrals_submitted_image"],
                    ["referrals_sold_image"] = program["referrals_sold_image"],
                    ["monthly_reward_image"] = program["monthly_reward_image"]
                });
            });

            // D10 / D12: the referral (lead) and review forms.
            app.MapGet(Base + "/leads/form", () => Reply.Json(CustomerForm(store, "lead")));
            app.MapGet(Base + "/reviews/form", () => Reply.Json(CustomerForm(store, "abundance_review")));

            // D11: a referral: a new lead from the referral form's fields, with the sent status,
            // referred by the member.
            app.MapPost(Base + "/leads/save", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                var missing = MissingRequired(store, "lead", form);
                if (missing != null)
                    return Reply.Error(422, "The " + missing + " field is required.");
                var lead = new JObject { ["meta"] = new JObject() };
                foreach (var field in store.List("fields").OfType<JObject>().Where(f => Store.Text(f["object_type"]) == "lead"))
                {
                    var property = Store.Text(field["property"]);
                    if (!form.Has(property) || property == "owner")
                        continue;
                    if (Store.Int(field["default"]) == 1)
                        lead[property] = property == "status" ? form.Int(property) : form[property];
                    else
                        lead["meta"][property] = form[property];
                }
                if (lead["status"] == null)
                    lead["status"] = Store.ParseInt(Setting(store, "referrals", "new_status"));
                lead["abundance_user_id"] = Store.Int(user["id"]);
                store.AddRecord("lead", lead, 0);
                return Reply.Json(store.Present("lead", lead));
            });

            // D13: the member's review (rating 1-5 and description).
            app.MapPost(Base + "/reviews/save", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                var missing = MissingRequired(store, "abundance_review", form);
                if (missing != null)
                    return Reply.Error(422, "The " + missing + " field is required.");
                int rating = form.Int("rating");
                if (rating < 1 || rating > 5)
                    return Reply.Error(422, "The rating must be between 1 and 5.");
                var reviews = store.List("abundance_reviews");
                var review = new JObject
                {
                    ["id"] = Store.NextId(reviews),
                    ["uuid"] = Guid.NewGuid().ToString(),
                    ["abundance_user_id"] = Store.Int(user["id"]),
                    ["rating"] = rating,
                    ["description"] = form["description"],
                    ["created_at"] = Store.Now()
                };
                reviews.Add(review);
                return Reply.Json(review);
            });
        }

        /// <summary>The records of the slug available now (available_at &lt;= now &lt; expires_at).</summary>
        static IEnumerable<JObject> Active(Store store, string slug)
        {
            var now = DateTime.UtcNow;
            return store.Records(slug).OfType<JObject>().Where(r => !Store.IsDeleted(r) &&
                !(Store.TryDate(Store.Text(r["available_at"]), out var from) && now < from) &&
                !(Store.TryDate(Store.Text(r["expires_at"]), out var until) && now >= until));
        }

        static bool IsDirect(JObject message) => Store.Text(message["recipient_type"]) == "abundance_user";

        /// <summary>The messages the member sees: addressed to them, or to every member.</summary>
        static IEnumerable<JObject> Messages(Store store, int userId)
        {
            return store.Records("abundance_message").OfType<JObject>().Where(m => !Store.IsDeleted(m) &&
                (!IsDirect(m) || Store.Int(m["recipient"]) == userId));
        }

        static bool IsRead(JObject message, int userId)
        {
            if (IsDirect(message))
                return message["is_read"] != null && (message["is_read"].Type == JTokenType.Boolean ? (bool)message["is_read"] : Store.Int(message["is_read"]) == 1);
            return message["read_by"] is JArray readBy && readBy.Any(r => Store.Int(r) == userId);
        }

        /// <summary>The member of the token and one of their messages by uuid, or the error answer.</summary>
        static (JObject, JObject, Reply) MemberMessage(Store store, string token, string uuid)
        {
            var user = FindByToken(store, token);
            if (user == null)
                return (null, null, Reply.NotFound("User not found"));
            var message = Messages(store, Store.Int(user["id"])).FirstOrDefault(m => Store.Text(m["uuid"]) == uuid);
            if (message == null)
                return (user, null, Reply.NotFound("Message not found"));
            return (user, message, null);
        }

        static IEnumerable<JObject> Referred(Store store, int userId)
        {
            return store.Records("lead").OfType<JObject>().Where(l => !Store.IsDeleted(l) && Store.Int(l["abundance_user_id"]) == userId);
        }

        /// <summary>A settings value of the app config's module with that slug, or "".</summary>
        static string Setting(Store store, string slug, string key)
        {
            var module = (store.Map("abundance_config")["modules"] as JArray)?.OfType<JObject>().FirstOrDefault(m => Store.Text(m["slug"]) == slug);
            return Store.Text(module?["settings"]?[key]);
        }

        /// <summary>
        /// The FORM of `abundance_forms[objectType]`, its field ids replaced by the stored fields.
        /// </summary>
        static JObject CustomerForm(Store store, string objectType)
        {
            var form = (JObject)store.Map("abundance_forms")[objectType]?.DeepClone() ?? new JObject { ["Panels"] = new JArray() };
            var fields = store.List("fields").OfType<JObject>().ToList();
            foreach (var row in form.SelectTokens("$.Panels[*].Fields[*]").OfType<JArray>())
                foreach (var cell in row.Where(c => c.Type == JTokenType.Integer).ToList())
                {
                    var field = fields.FirstOrDefault(f => Store.Int(f["id"]) == Store.Int(cell));
                    if (field != null)
                        cell.Replace(field.DeepClone());
                    else
                        cell.Remove();
                }
            return form;
        }

        /// <summary>The name of the first required field of the customer form left empty, or null.</summary>
        static string MissingRequired(Store store, string objectType, Form form)
        {
            var required = CustomerForm(store, objectType).SelectTokens("$.Panels[*].Fields[*][*]").OfType<JObject>()
                .Where(f => Store.Int(f["options"]?["required"]) == 1);
            var field = required.FirstOrDefault(f => form[Store.Text(f["property"])].Trim().Length == 0);
            return field == null ? null : Store.Text(field["name"]).ToLowerInvariant();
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
            result["unread_notification_count"] = Messages(store, id).Count(m => !IsRead(m, id));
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
