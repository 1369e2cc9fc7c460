// Stand-in for the CRM server: the in-memory data store, the seed loading, the CRM users' tokens,
// and the helpers every area uses to read requests (Form) and write answers (Reply).
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Everything the server knows, loaded from seed/*.json at start (crm.json first, then the other
    /// files by name). Each file is an object whose keys are merged into Data: arrays are
    /// concatenated, objects merged key by key (deeply), later scalars win.
    /// Core keys: branding, capabilities, users (CRM users with username/password), modules,
    /// settings, objects, milestones, statuses, fields, forms, layouts, column_groups,
    /// default_columns, titles, records ({slug: [record]}), activities, change_log, events.
    /// An area keeps its own data under its own top-level key (List/Map create it).
    /// A record's or activity's string value "today", "today+N" or "today-N" (a local date, sent as yyyy-MM-dd),
    /// optionally followed by " HH:mm" (a local time, sent as ISO UTC), is resolved at load, so
    /// seeded due dates, time entries and deal periods stay current. A field's options may leave
    /// out keys that have their default value, and a form panel's Fields may name a field by its
    /// id instead of repeating it: both are filled in at load.
    /// </summary>
    public class Store
    {
        public JObject Data { get; private set; } = new JObject();

        public string SeedDirectory { get; private set; }

        /// <summary>Bearer token → CRM user id (A2 issues, A4 revokes).</summary>
        public Dictionary<string, int> Tokens { get; } = new Dictionary<string, int>();

        /// <summary>Uploaded bytes by file record id (B10 stores, B11 serves).</summary>
        public Dictionary<int, StoredFile> Files { get; } = new Dictionary<int, StoredFile>();

        /// <summary>
        /// Per-slug additions to Present: module areas fill nested objects and computed values
        /// (e.g. an item's stock from its inventory records) into the copy sent to the app.
        /// </summary>
        public Dictionary<string, Action<JObject>> Presenters { get; } = new Dictionary<string, Action<JObject>>();

        /// <summary>Host handles one request at a time under this lock, so handlers need no locking.</summary>
        public SemaphoreSlim Lock { get; } = new SemaphoreSlim(1, 1);

        static readonly string[] BaseInts = { "id", "parent_id", "owner", "status", "milestone", "created_by" };

        public static Store Load(string seedDirectory)
        {
            var store = new Store { SeedDirectory = seedDirectory };
            var files = Directory.GetFiles(seedDirectory, "*.json")
                .OrderBy(f => Path.GetFileName(f) == "crm.json" ? 0 : 1)
                .ThenBy(f => Path.GetFileName(f), StringComparer.Ordinal);
            foreach (var file in files)
            {
                store.Data.Merge(ParseJson(File.ReadAllText(file)), new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Concat,
                    MergeNullValueHandling = MergeNullValueHandling.Merge
                });
            }

            var records = store.Map("records");
            foreach (var slug in records.Properties().Select(p => p.Name).ToList())
                foreach (JObject record in store.Records(slug))
                {
                    ResolveSeedDates(record);
                    store.Normalise(slug, record, 0);
                }
            foreach (JObject activity in store.List("activities"))
                ResolveSeedDates(activity);

            foreach (JObject ev in store.List("events"))
                MaterialiseEvent(ev);

            foreach (JObject field in store.List("fields"))
                FillFieldOptions(field);
            var fieldsById = store.List("fields").OfType<JObject>().GroupBy(f => Int(f["id"])).ToDictionary(g => g.Key, g => g.First());
            foreach (var row in store.List("forms").SelectTokens("$..Panels[*].Fields[*]").OfType<JArray>())
                foreach (var cell in row.Where(c => c.Type == JTokenType.Integer).ToList())
                    cell.Replace(fieldsById.TryGetValue(Int(cell), out var field) ? field.DeepClone() : cell);

            return store;
        }

        /// <summary>Parses JSON keeping date-like strings as strings.</summary>
        public static JToken ParseJson(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        // ---- collections ----

        /// <summary>The top-level array collection `name`, created empty if missing.</summary>
        public JArray List(string name)
        {
            if (Data[name] is not JArray list)
            {
                list = new JArray();
                Data[name] = list;
            }
            return list;
        }

        /// <summary>The top-level object `name`, created empty if missing.</summary>
        public JObject Map(string name)
        {
            if (Data[name] is not JObject map)
            {
                map = new JObject();
                Data[name] = map;
            }
            return map;
        }

        /// <summary>One more than the highest `id` in the array.</summary>
        public static int NextId(JArray items)
        {
            return items.OfType<JObject>().Select(x => (int?)Int(x["id"]) ?? 0).DefaultIfEmpty(0).Max() + 1;
        }

        public static string Now()
        {
            return IsoUtc(DateTime.UtcNow);
        }

        public static string IsoUtc(DateTime utc)
        {
            return utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        // ---- CRM users and tokens ----

        public JObject FindUser(int id)
        {
            return List("users").OfType<JObject>().FirstOrDefault(u => Int(u["id"]) == id);
        }

        public JObject FindUserByLogin(string username)
        {
            if (string.IsNullOrEmpty(username))
                return null;
            return List("users").OfType<JObject>().FirstOrDefault(u =>
                string.Equals(Text(u["username"]), username, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(Text(u["email"]), username, StringComparison.OrdinalIgnoreCase));
        }

        public string IssueToken(JObject user)
        {
            var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            Tokens[token] = Int(user["id"]);
            return token;
        }

        public static string BearerToken(HttpContext ctx)
        {
            string header = ctx.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return header.Substring(7).Trim();
            return "";
        }

        /// <summary>The CRM user of the request's bearer token, or null (answer 401 then).</summary>
        public JObject CurrentUser(HttpContext ctx)
        {
            var token = BearerToken(ctx);
            if (token.Length > 0 && Tokens.TryGetValue(token, out var id))
                return FindUser(id);
            return null;
        }

        /// <summary>
        /// The USER shape the app reads: no username/password, `*` in all_capabilities expanded to
        /// the `capabilities` list, job_codes never null.
        /// </summary>
        public JObject PublicUser(JObject user)
        {
            var result = (JObject)user.DeepClone();
            result.Remove("password");
            result.Remove("username");
            var caps = new List<string>();
            foreach (var cap in (user["all_capabilities"] as JArray ?? new JArray()).Select(Text))
            {
                if (cap == "*")
                    caps.AddRange(List("capabilities").Select(Text));
                else
                    caps.Add(cap);
            }
            result["all_capabilities"] = new JArray(caps.Distinct().ToArray());
            if (result["job_codes"] is not JArray)
                result["job_codes"] = new JArray();
            return result;
        }

        public string UserName(int id)
        {
            var user = FindUser(id);
            return user == null ? "" : Text(user["display_name"]);
        }

        // ---- registered objects and their records ----

        /// <summary>The registered object descriptor (objects[]) of the slug, or null.</summary>
        public JObject Registered(string slug)
        {
            return List("objects").OfType<JObject>().FirstOrDefault(o => Text(o["Slug"]) == slug);
        }

        /// <summary>All records of the slug, deleted ones included.</summary>
        public JArray Records(string slug)
        {
            var records = Map("records");
            if (records[slug] is not JArray list)
            {
                list = new JArray();
                records[slug] = list;
            }
            return list;
        }

        public JObject FindRecord(string slug, int id, bool includeDeleted = false)
        {
            var record = Records(slug).OfType<JObject>().FirstOrDefault(r => Int(r["id"]) == id);
            if (record == null || (!includeDeleted && IsDeleted(record)))
                return null;
            return record;
        }

        public static bool IsDeleted(JObject record)
        {
            return record["deleted_at"] != null && record["deleted_at"].Type != JTokenType.Null;
        }

        /// <summary>Adds a record (id given if 0) after filling its base fields.</summary>
        public JObject AddRecord(string slug, JObject record, int userId)
        {
            var list = Records(slug);
            if (Int(record["id"]) <= 0)
                record["id"] = NextId(list);
            Normalise(slug, record, userId);
            list.Add(record);
            return record;
        }

        /// <summary>
        /// Fills the base fields that the client's model needs non-null (ints 0, dates now, meta
        /// {}), makes meta values strings and computes a missing title from `titles[slug]`.
        /// </summary>
        public void Normalise(string slug, JObject record, int userId)
        {
            foreach (var key in BaseInts)
                record[key] = Int(record[key]);
            if (Int(record["owner"]) == 0 && userId > 0)
                record["owner"] = userId;
            if (Int(record["created_by"]) == 0 && userId > 0)
                record["created_by"] = userId;
            if (record["parent_type"] == null || record["parent_type"].Type == JTokenType.Null)
                record["parent_type"] = "";
            if (string.IsNullOrEmpty(Text(record["created_at"])))
                record["created_at"] = Now();
            if (string.IsNullOrEmpty(Text(record["updated_at"])))
                record["updated_at"] = Text(record["created_at"]);
            if (record["deleted_at"] == null)
                record["deleted_at"] = null;
            if (record["picture"] == null)
                record["picture"] = null;
            if (record["meta"] is not JObject meta)
            {
                meta = new JObject();
                record["meta"] = meta;
            }
            foreach (var p in meta.Properties().ToList())
                p.Value = Text(p.Value);
            if (string.IsNullOrEmpty(Text(record["title"])))
                record["title"] = MakeTitle(slug, record);
        }

        /// <summary>
        /// `titles[slug]` is a template such as "{first_name} {last_name}"; names are read from
        /// the record, then its meta. Without a template: "{Label} #{id}".
        /// </summary>
        public string MakeTitle(string slug, JObject record)
        {
            var template = Text(Map("titles")[slug]);
            if (template.Length == 0)
            {
                var labels = Registered(slug)?["Labels"] as JArray;
                var label = labels != null && labels.Count > 0 ? Text(labels[0]) : slug;
                return label + " #" + Int(record["id"]);
            }
            var title = Regex.Replace(template, @"\{([A-Za-z0-9_]+)\}", m => Value(record, m.Groups[1].Value));
            return Regex.Replace(title, @"\s+", " ").Trim();
        }

        /// <summary>A record's value as text: a top-level property, else a meta entry, else "".</summary>
        public static string Value(JObject record, string property)
        {
            if (record.TryGetValue(property, out var token) && token.Type != JTokenType.Object && token.Type != JTokenType.Array)
                return Text(token);
            if (record["meta"] is JObject meta && meta.TryGetValue(property, out var metaValue))
                return Text(metaValue);
            return "";
        }

        public string StatusName(int id)
        {
            var status = List("statuses").OfType<JObject>().FirstOrDefault(s => Int(s["id"]) == id);
            return status == null ? "None" : Text(status["name"]);
        }

        public string MilestoneName(int id)
        {
            var milestone = List("milestones").OfType<JObject>().FirstOrDefault(s => Int(s["id"]) == id);
            return milestone == null ? "None" : Text(milestone["name"]);
        }

        /// <summary>
        /// The OBJ shape sent to the app: the stored record plus status_name, milestone_name,
        /// parent_title, created_at_text and updated_at_text.
        /// </summary>
        public JObject Present(string slug, JObject record)
        {
            var result = (JObject)record.DeepClone();
            result["status_name"] = StatusName(Int(record["status"]));
            result["milestone_name"] = MilestoneName(Int(record["milestone"]));
            var parentType = Text(record["parent_type"]);
            var parent = parentType.Length > 0 && Int(record["parent_id"]) > 0 ? FindRecord(parentType, Int(record["parent_id"]), true) : null;
            result["parent_title"] = parent == null ? "" : Text(parent["title"]);
            result["created_at_text"] = DateText(Text(record["created_at"]));
            result["updated_at_text"] = DateText(Text(record["updated_at"]));
            if (Presenters.TryGetValue(slug, out var fill))
                fill(result);
            return result;
        }

        /// <summary>A stored date as the app shows it (local time), or "".</summary>
        public static string DateText(string value)
        {
            return TryDate(value, out var utc) ? utc.ToLocalTime().ToString("MM/dd/yyyy h:mm tt", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>Appends a CHG row (B7 reads them).</summary>
        public void LogChange(string slug, int objectId, string field, string previous, string current, int userId)
        {
            var log = List("change_log");
            log.Add(new JObject
            {
                ["id"] = NextId(log),
                ["object_type"] = slug,
                ["object_id"] = objectId,
                ["created_at"] = Now(),
                ["field"] = field,
                ["previous_value"] = previous,
                ["current_value"] = current,
                ["user"] = UserName(userId)
            });
        }

        /// <summary>An ACT row as the app reads it, with the names and created_at_text filled in.</summary>
        public JObject PresentActivity(JObject activity)
        {
            var result = (JObject)activity.DeepClone();
            result["created_by_name"] = UserName(Int(activity["created_by"]));
            result["assigned_to_name"] = UserName(Int(activity["assigned_to"]));
            result["created_at_text"] = DateText(Text(activity["created_at"]));
            return result;
        }

        // Calendar events in the seed give `day` (offset from today), `start_time` and `end_time`
        // ("HH:mm"); they become local `start`/`end` strings, so the demo calendar has this week's events.
        static void MaterialiseEvent(JObject ev)
        {
            if (ev["day"] == null)
                return;
            var day = DateTime.Today.AddDays(Int(ev["day"]));
            TimeSpan.TryParse(Text(ev["start_time"]), CultureInfo.InvariantCulture, out var start);
            TimeSpan.TryParse(Text(ev["end_time"]), CultureInfo.InvariantCulture, out var end);
            ev["start"] = (day + start).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            ev["end"] = (day + end).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            ev.Remove("day");
            ev.Remove("start_time");
            ev.Remove("end_time");
        }

        static readonly JObject DefaultFieldOptions = new JObject
        {
            ["formula"] = 0, ["required"] = 0, ["duplicate"] = 0, ["duplicate_from"] = "", ["textarea_rows"] = 0,
            ["upload_multiple"] = 0, ["dropdown_default"] = "", ["dropdown_options"] = "", ["boolean"] = new JArray(),
            ["formula_fields"] = new JArray(), ["formula_string"] = "", ["object_type"] = "", ["related"] = 0,
            ["related_object"] = "", ["related_key"] = "", ["related_property"] = ""
        };

        static void FillFieldOptions(JObject field)
        {
            if (field["options"] is not JObject options)
                field["options"] = options = new JObject();
            foreach (var option in DefaultFieldOptions.Properties())
                if (options[option.Name] == null)
                    options[option.Name] = option.Value.DeepClone();
        }

        static void ResolveSeedDates(JObject record)
        {
            foreach (var value in record.DescendantsAndSelf().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)value.Value, @"^today([+-]\d+)?(?: (\d{1,2}:\d{2}))?$");
                if (!m.Success)
                    continue;
                var day = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0);
                if (m.Groups[2].Success)
                    value.Value = IsoUtc(day + TimeSpan.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
                else
                    value.Value = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }

        // ---- value helpers ----

        /// <summary>A token as plain text: null → "", strings as-is, numbers in invariant form, objects as JSON.</summary>
        public static string Text(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return "";
            if (token is JValue value)
                return Convert.ToString(value.Value, CultureInfo.InvariantCulture) ?? "";
            return token.ToString(Formatting.None);
        }

        /// <summary>A token as an int, leniently ("25?" → 25, "" → 0).</summary>
        public static int Int(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return 0;
            if (token.Type == JTokenType.Integer)
                return token.Value<int>();
            if (token.Type == JTokenType.Boolean)
                return token.Value<bool>() ? 1 : 0;
            return ParseInt(Text(token));
        }

        public static int ParseInt(string text)
        {
            var m = Regex.Match(text ?? "", @"^\s*-?\d+");
            return m.Success && int.TryParse(m.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        }

        /// <summary>
        /// Parses a date leniently into UTC: ISO strings with a zone, or device strings such as
        /// "3/7/2024 00:00:00", which are taken as this machine's local time.
        /// </summary>
        public static bool TryDate(string text, out DateTime utc)
        {
            const DateTimeStyles styles = DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal | DateTimeStyles.AllowWhiteSpaces;
            if (!string.IsNullOrWhiteSpace(text) && !Regex.IsMatch(text, @"^\s*-?\d+(\.\d+)?\s*$") &&
                (DateTime.TryParse(text, CultureInfo.InvariantCulture, styles, out utc) ||
                 DateTime.TryParse(text, CultureInfo.CurrentCulture, styles, out utc)))
                return true;
            utc = default;
            return false;
        }

        /// <summary>Orders two values: numerically, else as dates, else as text (case-insensitive).</summary>
        public static int Compare(string a, string b)
        {
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) &&
                double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                return x.CompareTo(y);
            if (TryDate(a, out var da) && TryDate(b, out var db))
                return da.CompareTo(db);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class StoredFile
    {
        public byte[] Bytes;
        public string ContentType;
    }

    /// <summary>
    /// The fields of a request: a form-urlencoded or multipart body (POST/DELETE), or the query
    /// string (GET, taken raw and leniently: the app appends a trailing "?" and leaves values
    /// unencoded). PHP-style bracket keys become nested JSON: `filters[0][value][]=a` →
    /// {"filters":{"0":{"value":["a"]}}}; `activity_type[note]=x` → {"activity_type":{"note":"x"}}.
    /// </summary>
    public class Form
    {
        public JObject Data { get; } = new JObject();

        public IFormFileCollection Files { get; private set; }

        public static async Task<Form> Read(HttpRequest request)
        {
            var form = new Form();
            if (request.HasFormContentType)
            {
                var body = await request.ReadFormAsync();
                bool multipart = request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true;
                foreach (var pair in body)
                    foreach (var value in pair.Value)
                        // Multipart text parts still carry the app's URL encoding.
                        form.Add(pair.Key, multipart ? WebUtility.UrlDecode(value ?? "") : value ?? "");
                form.Files = body.Files;
            }
            return form;
        }

        public static Form Query(HttpRequest request)
        {
            var form = new Form();
            var raw = request.QueryString.HasValue ? request.QueryString.Value.TrimStart('?') : "";
            foreach (var part in raw.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = part.IndexOf('=');
                var key = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
                var value = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
                form.Add(key, value.TrimEnd('?'));
            }
            return form;
        }

        /// <summary>Adds one key=value pair, following bracket keys into nested objects/arrays.</summary>
        public void Add(string key, string value)
        {
            var parts = SplitKey(key);
            JContainer node = Data;
            for (int i = 0; i < parts.Count; i++)
            {
                bool last = i == parts.Count - 1;
                string part = parts[i];
                JToken child = last ? new JValue(value) : (parts[i + 1] == "" ? new JArray() : new JObject());
                if (node is JArray array)
                {
                    array.Add(child);
                    if (last) return;
                    node = (JContainer)child;
                }
                else
                {
                    var obj = (JObject)node;
                    if (last || obj[part] is not JContainer existing || existing.Type != child.Type)
                        obj[part] = child;
                    if (last) return;
                    node = (JContainer)obj[part];
                }
            }
        }

        static List<string> SplitKey(string key)
        {
            var parts = new List<string>();
            int open = key.IndexOf('[');
            if (open <= 0 || !key.EndsWith("]"))
            {
                parts.Add(key);
                return parts;
            }
            parts.Add(key.Substring(0, open));
            foreach (Match m in Regex.Matches(key.Substring(open), @"\[([^\]]*)\]"))
                parts.Add(m.Groups[1].Value);
            return parts;
        }

        public bool Has(string key) => Data[key] != null;

        /// <summary>A field as text ("" if missing).</summary>
        public string this[string key] => Store.Text(Data[key]);

        /// <summary>A field as an int, leniently.</summary>
        public int Int(string key) => Store.Int(Data[key]);

        /// <summary>Array items, or the values of a numbered object in key order, or the value itself.</summary>
        public static IEnumerable<JToken> Items(JToken token)
        {
            if (token is JArray array)
                return array;
            if (token is JObject obj)
                return obj.Properties().OrderBy(p => Store.ParseInt(p.Name)).Select(p => p.Value);
            if (token == null)
                return Enumerable.Empty<JToken>();
            return new[] { token };
        }
    }

    /// <summary>
    /// A JSON answer with Content-Type exactly "application/json" (the app reads an error's
    /// `message` only then). String values containing "{base_url}" are sent with
    /// "https://{host:port the request came to}" in its place, so stored URLs are absolute.
    /// </summary>
    public class Reply : IResult
    {
        readonly int status;
        readonly JToken body;

        public Reply(int status, JToken body)
        {
            this.status = status;
            this.body = body;
        }

        public static Reply Json(JToken body, int status = 200) => new Reply(status, body);

        public static Reply Error(int status, string message) => new Reply(status, new JObject { ["message"] = message });

        /// <summary>401: the app treats it as signed out.</summary>
        public static Reply Unauthorized() => Error(401, "Access Denied");

        public static Reply NotFound(string message = "Resource not found") => Error(404, message);

        public static string BaseUrl(HttpRequest request) => "https://" + request.Host.Value;

        public async Task ExecuteAsync(HttpContext ctx)
        {
            var output = body?.DeepClone() ?? new JObject();
            var baseUrl = BaseUrl(ctx.Request);
            var tokens = output is JContainer container ? container.DescendantsAndSelf() : new[] { output };
            foreach (var value in tokens.OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var text = (string)value.Value;
                if (text.Contains("{base_url}"))
                    value.Value = text.Replace("{base_url}", baseUrl);
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(output.ToString(Formatting.None), Encoding.UTF8);
        }
    }
}
