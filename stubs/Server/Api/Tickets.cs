// Stand-in for the CRM server: the ticket module's endpoints (server-api.md 4.3: C10 ticket update
// with a ticket note, C11 the ticket's activity). A ticket keeps its cc'd clients as `cc_ids`; it is
// sent with `cc` = those clients. Ticket notes are activities (data = the note text) that also
// carry `notify_users` and the ticket `changes` made with them.
using Newtonsoft.Json.Linq;

namespace Server
{
    static class TicketsApi
    {
        const string Slug = "ticket";

        // The ticket fields C10 may change, with whether they are ids.
        static readonly (string key, bool isInt)[] Editable =
        {
            ("status", true), ("client_id", true), ("type", false), ("priority", true), ("owner", true)
        };

        public static void Map(WebApplication app, Store store)
        {
            store.Presenters[Slug] = ticket => ticket["cc"] = new JArray(CcIds(ticket)
                .Select(id => store.FindRecord("client", id)).Where(c => c != null)
                .Select(c => store.Present("client", c)));

            // C10 (update_ticket=1): ticket[...] fields, ticket[cc] or ticket[cc][], and
            // activity[...] with the note. Without update_ticket it is the generic save (B3).
            app.MapPost("/api/v2/crmobjects/ticket/save", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                if (!form.Has("update_ticket"))
                    return ObjectsApi.Save(store, Slug, form, userId);

                var fields = form.Data["ticket"] as JObject ?? new JObject();
                var ticket = store.FindRecord(Slug, Store.Int(fields["id"]));
                if (ticket == null)
                    return Reply.NotFound("Ticket not found");

                if (Store.Int(fields["status"]) > 0)
                {
                    var status = store.List("statuses").OfType<JObject>().FirstOrDefault(s =>
                        Store.Int(s["id"]) == Store.Int(fields["status"]) && Store.Text(s["object_type"]) == Slug);
                    if (status == null)
                        return Reply.Error(422, "Unknown ticket status");
                }
                if (Store.Int(fields["client_id"]) > 0 && store.FindRecord("client", Store.Int(fields["client_id"])) == null)
                    return Reply.Error(422, "Unknown client");
                var cc = fields["cc"] == null ? null : Form.Items(fields["cc"]).Select(Store.Int).Where(id => id > 0).Distinct().ToList();
                if (cc != null && cc.Any(id => store.FindRecord("client", id) == null))
                    return Reply.Error(422, "Unknown client in cc");

                var changes = new JArray();
                foreach (var (key, isInt) in Editable)
                {
                    if (fields[key] == null)
                        continue;
                    var before = Store.Text(ticket[key]);
                    JToken value = isInt ? Store.Int(fields[key]) : Store.Text(fields[key]);
                    if (before == Store.Text(value))
                        continue;
                    ticket[key] = value;
                    store.LogChange(Slug, Store.Int(ticket["id"]), key, before, Store.Text(value), userId);
                    changes.Add(new JObject { ["field"] = key, ["current_value"] = Shown(store, key, Store.Text(value)) });
                }
                if (changes.Any(c => Store.Text(c["field"]) == "status"))
                {
                    var status = store.List("statuses").OfType<JObject>().FirstOrDefault(s => Store.Int(s["id"]) == Store.Int(ticket["status"]));
                    ticket["milestone"] = status == null ? 0 : Store.Int(status["milestone"]);
                }
                if (cc != null && !cc.SequenceEqual(CcIds(ticket)))
                {
                    var before = string.Join(",", CcIds(ticket));
                    ticket["cc_ids"] = new JArray(cc);
                    store.LogChange(Slug, Store.Int(ticket["id"]), "cc", before, string.Join(",", cc), userId);
                    changes.Add(new JObject { ["field"] = "cc", ["current_value"] = string.Join(", ",
                        cc.Select(id => Store.Text(store.FindRecord("client", id)["title"]))) });
                }
                ticket["updated_at"] = Store.Now();

                var activity = form.Data["activity"] as JObject ?? new JObject();
                var type = Store.Text(activity["type"]);
                if (type.Length == 0)
                    type = "ticket_note";
                var typeData = activity["activity_type"]?[type] as JObject ?? new JObject();
                var note = Store.Text(typeData["note"]).Trim();
                if (note.Length > 0 || changes.Count > 0)
                {
                    var activities = store.List("activities");
                    activities.Add(new JObject
                    {
                        ["id"] = Store.NextId(activities),
                        ["object_type"] = Slug,
                        ["object_id"] = Store.Int(ticket["id"]),
                        ["type"] = type,
                        ["title"] = type == "ticket_internal_note" ? "Internal note" : "Ticket note",
                        ["data"] = note,
                        ["notify_users"] = Store.Int(typeData["notify_users"]),
                        ["changes"] = changes,
                        ["assigned_to"] = 0,
                        ["created_by"] = userId,
                        ["created_at"] = Store.Now()
                    });
                }
                return Reply.Json(store.Present(Slug, ticket));
            });

            // C11: the ticket's activities, oldest first, as a bare array.
            app.MapGet("/api/v1/crmobjects/ticket/activity/{id}", (HttpContext ctx, string id) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var ticket = store.FindRecord(Slug, Store.ParseInt(id));
                if (ticket == null)
                    return Reply.NotFound("Ticket not found");
                var rows = store.List("activities").OfType<JObject>()
                    .Where(a => Store.Text(a["object_type"]) == Slug && Store.Int(a["object_id"]) == Store.Int(ticket["id"]))
                    .OrderBy(a => Store.Text(a["created_at"]), StringComparer.Ordinal).ThenBy(a => Store.Int(a["id"]))
                    .Select(a =>
                    {
                        var author = store.FindUser(Store.Int(a["created_by"]));
                        return new JObject
                        {
                            ["type"] = a["type"],
                            ["created_at_text"] = Store.DateText(Store.Text(a["created_at"])),
                            ["data"] = new JObject
                            {
                                ["created_by"] = new JObject
                                {
                                    ["name"] = author == null ? "" : Store.Text(author["display_name"]),
                                    ["email"] = author == null ? "" : Store.Text(author["email"])
                                },
                                ["message"] = 0,
                                ["message_id"] = "",
                                ["note"] = Store.Text(a["data"])
                            },
                            ["changes"] = a["changes"] as JArray ?? new JArray()
                        };
                    });
                return Reply.Json(new JArray(rows));
            });
        }

        static List<int> CcIds(JObject ticket)
        {
            return Form.Items(ticket["cc_ids"]).Select(Store.Int).Where(id => id > 0).ToList();
        }

        // A changed value as the activity shows it: names for the status, client and owner, the
        // label of a dropdown value (options "value|label" separated by CRLF).
        static string Shown(Store store, string key, string value)
        {
            switch (key)
            {
                case "status": return store.StatusName(Store.ParseInt(value));
                case "owner": return store.UserName(Store.ParseInt(value));
                case "client_id": return Store.Text(store.FindRecord("client", Store.ParseInt(value))?["title"]);
            }
            var field = store.List("fields").OfType<JObject>().FirstOrDefault(f =>
                Store.Text(f["object_type"]) == Slug && Store.Text(f["property"]) == key && Store.Text(f["type"]) == "dropdown");
            var option = Store.Text(field?["options"]?["dropdown_options"]).Split("\r\n")
                .Select(o => o.Split('|')).FirstOrDefault(o => o.Length == 2 && o[0] == value);
            return option == null ? value : option[1];
        }
    }
}
