// Stand-in for the CRM server: the generic object endpoints every registered slug has
// (server-api.md section 3: B1 list, B2 view, B3 save, B4 delete, B5 activity list, B6 add
// activity, B7 change log, B8 add child, B9 unique check, B10 file upload, B11 stored files).
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class ObjectsApi
    {
        // Keys a save ignores: computed or server-owned values the app sends back.
        static readonly HashSet<string> NotSaved = new HashSet<string>
        {
            "id", "meta", "_meta", "created_by", "object_type", "ObjectType", "status_name", "milestone_name",
            "parent_title", "created_at", "updated_at", "deleted_at", "picture", "user-token", "populate_meta"
        };

        static readonly string[] BaseFields = { "parent_id", "parent_type", "owner", "status", "milestone", "title" };

        public static void Map(WebApplication app, Store store)
        {
            // B1: list with parent, filters, search, sort and paging → {total, items}.
            app.MapPost("/api/v2/crmobjects/{slug}/list", async (HttpContext ctx, string slug) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                if (store.Registered(slug) == null)
                    return Reply.NotFound("Unknown object type");
                var form = await Form.Read(ctx.Request);
                return List(store, slug, form);
            });

            // B2: one record; body populate_meta=1.
            app.MapPost("/api/v2/crmobjects/{slug}/view/{id}", (HttpContext ctx, string slug, string id) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var record = store.Registered(slug) == null ? null : store.FindRecord(slug, Store.ParseInt(id));
                if (record == null)
                    return Reply.NotFound();
                return Reply.Json(store.Present(slug, record));
            });

            // B3: create (id 0) or update; returns the saved record.
            app.MapPost("/api/v2/crmobjects/{slug}/save", async (HttpContext ctx, string slug) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                if (store.Registered(slug) == null)
                    return Reply.NotFound("Unknown object type");
                var form = await Form.Read(ctx.Request);
                return Save(store, slug, form, Store.Int(user["id"]));
            });

            // B4: soft delete, form id.
            app.MapDelete("/api/v2/crmobjects/{slug}/delete", async (HttpContext ctx, string slug) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var record = store.Registered(slug) == null ? null : store.FindRecord(slug, form.Int("id"));
                if (record == null)
                    return Reply.NotFound();
                record["deleted_at"] = Store.Now();
                // A deleted profile picture is no longer its object's `picture`.
                var owner = slug == "file" ? store.FindRecord(Store.Text(record["object_type"]), Store.Int(record["object_id"])) : null;
                if (owner != null && Store.Int((owner["picture"] as JObject)?["id"]) == Store.Int(record["id"]))
                    owner["picture"] = null;
                return Reply.Json(new JObject { ["message"] = "Deleted" });
            });

            // B5: a record's activities, oldest first (order=desc reverses), paged.
            app.MapGet("/api/v2/crmobjects/{slug}/activity/{id}", (HttpContext ctx, string slug, string id) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var query = Form.Query(ctx.Request);
                int objectId = Store.ParseInt(id);
                var items = store.List("activities").OfType<JObject>()
                    .Where(a => Store.Text(a["object_type"]) == slug && Store.Int(a["object_id"]) == objectId)
                    .OrderBy(a => Store.Text(a["created_at"]), StringComparer.Ordinal).ThenBy(a => Store.Int(a["id"]))
                    .ToList();
                if (query["order"].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    items.Reverse();
                return Reply.Json(Page(items.Select(store.PresentActivity).ToList(), query.Int("page"), query.Int("count")));
            });

            // B6: add an activity (a note): assigned_to, title, type, activity_type[type], object_type, object_id.
            app.MapPost("/api/v2/crmobjects/{slug}/activity", async (HttpContext ctx, string slug) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var objectType = form.Has("object_type") ? form["object_type"] : slug;
                if (store.Registered(objectType) == null || store.FindRecord(objectType, form.Int("object_id")) == null)
                    return Reply.NotFound();
                var type = form.Has("type") ? form["type"] : "note";
                var data = form.Data["activity_type"]?[type];
                var activities = store.List("activities");
                var activity = new JObject
                {
                    ["id"] = Store.NextId(activities),
                    ["object_type"] = objectType,
                    ["object_id"] = form.Int("object_id"),
                    ["type"] = type,
                    ["title"] = form["title"],
                    ["data"] = data is JValue ? Store.Text(data) : (data ?? ""),
                    ["assigned_to"] = form.Int("assigned_to"),
                    ["created_by"] = Store.Int(user["id"]),
                    ["created_at"] = Store.Now()
                };
                activities.Add(activity);
                return Reply.Json(store.PresentActivity(activity));
            });

            // B7: a record's change history, newest first, as a bare array.
            app.MapPost("/api/v2/crmobjects/{slug}/change-log", async (HttpContext ctx, string slug) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int objectId = form.Int("id");
                var rows = store.List("change_log").OfType<JObject>()
                    .Where(c => Store.Text(c["object_type"]) == slug && Store.Int(c["object_id"]) == objectId)
                    .OrderByDescending(c => Store.Text(c["created_at"]), StringComparer.Ordinal).ThenByDescending(c => Store.Int(c["id"]))
                    .Select(c => new JObject
                    {
                        ["created_at"] = c["created_at"],
                        ["field"] = c["field"],
                        ["previous_value"] = c["previous_value"],
                        ["current_value"] = c["current_value"],
                        ["user"] = c["user"]
                    });
                return Reply.Json(new JArray(rows));
            });

            // B8: make child_id a child of the parent (same slug).
            app.MapPost("/api/v2/crmobjects/{slug}/children/{parentId}/add", async (HttpContext ctx, string slug, string parentId) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int pid = Store.ParseInt(parentId);
                var parent = store.Registered(slug) == null ? null : store.FindRecord(slug, pid);
                var child = parent == null ? null : store.FindRecord(slug, form.Int("child_id"));
                if (child == null)
                    return Reply.NotFound();
                if (pid == form.Int("child_id"))
                    return Reply.Error(422, "A record cannot be its own child");
                var previous = Store.Text(child["parent_id"]);
                child["parent_id"] = pid;
                child["parent_type"] = slug;
                child["updated_at"] = Store.Now();
                if (previous != pid.ToString())
                    store.LogChange(slug, Store.Int(child["id"]), "parent_id", previous, pid.ToString(), Store.Int(user["id"]));
                return Reply.Json(store.Present(slug, child));
            });

            // B9: 412 when another live record of the slug has this value; the value arrives unencoded.
            app.MapGet("/api/v2/crmobjects/{slug}/unique/{id}/{property}", (HttpContext ctx, string slug, string id, string property) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                string value = RawQueryValue(ctx.Request, property);
                int ownId = Store.ParseInt(id);
                bool taken = value.Length > 0 && store.Records(slug).OfType<JObject>().Any(r =>
                    !Store.IsDeleted(r) && Store.Int(r["id"]) != ownId &&
                    string.Equals(Store.Value(r, property), value, StringComparison.OrdinalIgnoreCase));
                if (taken)
                    return Reply.Error(412, "That " + property + " is already in use");
                return Reply.Json(new JObject { ["unique"] = true });
            });

            // B10: multipart upload: object_type ({slug} or {slug}_profile), object_id, file part "file".
            app.MapPost("/api/v2/crmobjects/file/create", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var upload = form.Files?.GetFile("file") ?? form.Files?.FirstOrDefault();
                if (upload == null)
                    return Reply.Error(422, "No file received");
                using var memory = new MemoryStream();
                await upload.CopyToAsync(memory);

                // A profile picture ({slug}_profile) is one of the object's files too: it is listed under {slug}.
                var objectType = form["object_type"];
                var ownerType = objectType.EndsWith("_profile") ? objectType.Substring(0, objectType.Length - "_profile".Length) : objectType;
                var files = store.Records("file");
                int fileId = Store.NextId(files);
                var fileName = Path.GetFileName(upload.FileName ?? "upload");
                var contentType = string.IsNullOrEmpty(upload.ContentType) ? CoreApi.ContentType(fileName) : upload.ContentType;
                var url = "{base_url}/files/" + fileId + "/" + Uri.EscapeDataString(fileName);
                var record = store.AddRecord("file", new JObject
                {
                    ["id"] = fileId,
                    ["title"] = fileName,
                    ["object_type"] = ownerType,
                    ["object_id"] = form.Int("object_id"),
                    ["filename"] = fileName,
                    ["type"] = contentType,
                    ["path"] = "files/" + fileId + "/" + fileName,
                    ["icon"] = contentType.StartsWith("image/") ? "image" : "file",
                    ["url"] = url
                }, Store.Int(user["id"]));
                store.Files[fileId] = new StoredFile { Bytes = memory.ToArray(), ContentType = contentType };

                // A profile picture becomes the object's `picture`, which B2 returns.
                if (objectType.EndsWith("_profile"))
                {
                    var owner = store.FindRecord(ownerType, form.Int("object_id"));
                    if (owner != null)
                        owner["picture"] = new JObject { ["id"] = fileId, ["url"] = url };
                }
                return Reply.Json(store.Present("file", record));
            });

            // B11: stored bytes at the absolute url of a file record, without a token.
            app.MapGet("/files/{id}/{name}", (string id, string name) =>
            {
                if (!store.Files.TryGetValue(Store.ParseInt(id), out var file))
                    return Results.NotFound();
                return Results.File(file.Bytes, file.ContentType);
            });
        }

        /// <summary>
        /// B1's rules: the slug's live records, then parent_id/parent_type, every filter (AND;
        /// `equal` with several values = any of them; `between` inclusive, dates read leniently),
        /// `search` (substring of the title and the slug's searchable fields), sort by
        /// orderBy/order, page by page/count; total counts before paging. Module areas reuse it.
        /// </summary>
        public static Reply List(Store store, string slug, Form form)
        {
            IEnumerable<JObject> items = store.Records(slug).OfType<JObject>().Where(r => !Store.IsDeleted(r));

            if (form.Has("parent_id"))
            {
                int parentId = form.Int("parent_id");
                items = items.Where(r => Store.Int(r["parent_id"]) == parentId);
            }
            if (form["parent_type"].Length > 0)
                items = items.Where(r => Store.Text(r["parent_type"]) == form["parent_type"]);

            foreach (var filter in Form.Items(form.Data["filters"]).OfType<JObject>())
            {
                var property = Store.Text(filter["property"]);
                var op = Store.Text(filter["operator"]).ToLowerInvariant();
                var values = Form.Items(filter["value"]).Select(Store.Text).ToList();
                switch (op)
                {
                    case "equal":
                    case "=":
                    case "in":
                        items = items.Where(r => values.Contains(Store.Value(r, property)) ||
                            (Store.Value(r, property).Length == 0 && values.Contains("0")));
                        break;
                    case "between":
                        if (values.Count < 2)
                            return Reply.Error(422, "between needs two values");
                        var low = values[0];
                        var high = values[1];
                        items = items.Where(r =>
                        {
                            var v = Store.Value(r, property);
                            return v.Length > 0 && Store.Compare(v, low) >= 0 && Store.Compare(v, high) <= 0;
                        });
                        break;
                    default:
                        return Reply.Error(422, "Unknown filter operator: " + op);
                }
            }

            var search = form["search"].Trim();
            if (search.Length > 0)
            {
                var searchable = store.List("fields").OfType<JObject>()
                    .Where(f => Store.Text(f["object_type"]) == slug && f["searchable"]?.Type == JTokenType.Boolean && (bool)f["searchable"])
                    .Select(f => Store.Text(f["property"])).ToList();
                searchable.Add("title");
                items = items.Where(r => searchable.Any(p => Store.Value(r, p).Contains(search, StringComparison.OrdinalIgnoreCase)));
            }

            var orderBy = form["orderBy"];
            var list = items.ToList();
            if (orderBy.Length > 0)
                list = list.OrderBy(r => Store.Value(r, orderBy), Comparer<string>.Create(Store.Compare)).ThenBy(r => Store.Int(r["id"])).ToList();
            else
                list = list.OrderBy(r => Store.Int(r["id"])).ToList();
            if (form["order"].Equals("desc", StringComparison.OrdinalIgnoreCase))
                list.Reverse();

            return Reply.Json(Page(list.Select(r => store.Present(slug, r)).ToList(), form.Int("page"), form.Int("count")));
        }

        /// <summary>{total, items} for page (from 1) of count items (count ≤ 0: all).</summary>
        public static JObject Page(List<JObject> items, int page, int count)
        {
            IEnumerable<JObject> shown = items;
            if (count > 0)
                shown = items.Skip((Math.Max(page, 1) - 1) * count).Take(count);
            return new JObject { ["total"] = items.Count, ["items"] = new JArray(shown) };
        }

        /// <summary>
        /// B3's rules: id 0 creates (owner and created_by default to the token user), else updates
        /// the live record. A key goes into meta when a meta field (default 0) of the slug names
        /// it or the record's meta has it; otherwise it is a column when it is a base field, a
        /// default field of the slug, or a property some record of the slug has; anything else
        /// goes into meta. Values keep the stored type (ints, numbers, bools). Every changed value
        /// of an update is written to the change log.
        /// </summary>
        public static Reply Save(Store store, string slug, Form form, int userId)
        {
            int id = form.Int("id");
            JObject record;
            if (id > 0)
            {
                record = store.FindRecord(slug, id);
                if (record == null)
                    return Reply.NotFound();
            }
            else
            {
                record = new JObject();
            }

            var fields = store.List("fields").OfType<JObject>().Where(f => Store.Text(f["object_type"]) == slug).ToList();
            var siblings = store.Records(slug).OfType<JObject>().ToList();
            var meta = record["meta"] as JObject ?? new JObject();
            var changes = new List<(string field, string previous, string current)>();

            foreach (var property in form.Data.Properties())
            {
                var key = property.Name;
                if (NotSaved.Contains(key) || key.EndsWith("_text") || property.Value is not JValue)
                    continue;
                var value = Store.Text(property.Value);
                // A nested object the app's model sends as its .NET type name is not a value.
                if (Regex.IsMatch(value, @"^(System|CylaNix|Xamarin|Abundance)\.[\w.`]+(\[.*\])?$"))
                    continue;

                bool isMeta = meta.ContainsKey(key) ||
                    fields.Any(f => Store.Text(f["property"]) == key && Store.Int(f["default"]) == 0);
                bool isColumn = !isMeta && (BaseFields.Contains(key) || record.ContainsKey(key) ||
                    fields.Any(f => Store.Text(f["property"]) == key) || siblings.Any(s => s.ContainsKey(key)));

                if (isColumn)
                {
                    var previous = record[key];
                    if (previous is JObject || previous is JArray)
                        continue;
                    var typed = Typed(value, previous ?? siblings.Select(s => s[key]).FirstOrDefault(t => t != null && t.Type != JTokenType.Null), key);
                    var before = Store.Text(previous);
                    record[key] = typed;
                    if (before != Store.Text(typed))
                        changes.Add((key, before, Store.Text(typed)));
                }
                else
                {
                    var before = Store.Text(meta[key]);
                    meta[key] = value;
                    if (before != value)
                        changes.Add((key, before, value));
                }
            }
            record["meta"] = meta;

            // A status belongs to a milestone: a new status moves the record there unless the app sent one.
            if (form.Has("status") && !form.Has("milestone"))
            {
                var status = store.List("statuses").OfType<JObject>().FirstOrDefault(s => Store.Int(s["id"]) == Store.Int(record["status"]));
                if (status != null)
                    record["milestone"] = Store.Int(status["milestone"]);
            }

            if (id > 0)
            {
                // A name change moves a templated title unless the app sent one (tasks do).
                if (!form.Has("title") && store.Map("titles")[slug] != null)
                    record["title"] = store.MakeTitle(slug, record);
                record["updated_at"] = Store.Now();
                foreach (var change in changes)
                    store.LogChange(slug, id, change.field, change.previous, change.current, userId);
            }
            else
            {
                record["id"] = 0;
                record["created_by"] = userId;
                store.AddRecord(slug, record, userId);
            }
            return Reply.Json(store.Present(slug, record));
        }

        // A posted text in the type of the value it replaces (or of the same property on another
        // record): ints, numbers and bools stay JSON numbers/bools; base id fields are ints.
        static JToken Typed(string value, JToken like, string key)
        {
            var type = like?.Type ?? (key == "parent_id" || key == "owner" || key == "status" || key == "milestone" ? JTokenType.Integer : JTokenType.String);
            switch (type)
            {
                case JTokenType.Integer:
                    return Store.ParseInt(value);
                case JTokenType.Float:
                    return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0.0;
                case JTokenType.Boolean:
                    return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
                default:
                    // A date stored in ISO form stays ISO (UTC) when the app posts its own form.
                    if (like != null && Regex.IsMatch(Store.Text(like), @"^\d{4}-\d{2}-\d{2}T") && Store.TryDate(value, out var utc))
                        return Store.IsoUtc(utc);
                    return value;
            }
        }

        // The value of `name` in the query string as sent (the app does not encode it), with
        // %xx escapes undone but "+" kept.
        static string RawQueryValue(HttpRequest request, string name)
        {
            var raw = request.QueryString.HasValue ? request.QueryString.Value.TrimStart('?') : "";
            foreach (var part in raw.Split('&'))
            {
                var eq = part.IndexOf('=');
                if (eq > 0 && Uri.UnescapeDataString(part.Substring(0, eq)) == name)
                    return Uri.UnescapeDataString(part.Substring(eq + 1)).TrimEnd('?');
            }
            return "";
        }
    }
}
