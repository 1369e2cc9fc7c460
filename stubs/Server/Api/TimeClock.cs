// Stand-in for the CRM server: the time clock module's endpoints (server-api.md 4.1: C1 status,
// C2 clock-in, C3 clock-out, C4 start-lunch, C5 end-lunch, C6 start-log-time, C7 end-log-time).
// The time card list and an entry's notes (C8, C9) are the generic time_entry list and activity.
// Entries are time_entry records with a `kind`: "work", "lunch" or "log"; an entry without `end`
// is open. Each user has at most one open entry of each kind, and none of kind work while at lunch.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class TimeClockApi
    {
        const string Slug = "time_entry";

        public static void Map(WebApplication app, Store store)
        {
            // Seeded entries give kind, start and end; their times and titles are worked out here.
            foreach (JObject entry in store.Records(Slug))
            {
                FillTimes(entry);
                if (Store.Text(entry["title"]).StartsWith("Time Entry #"))
                    entry["title"] = Title(entry);
            }
            store.Presenters[Slug] = entry => Present(store, entry);

            // C1: the token user's open work, lunch and log entries.
            app.MapPost("/api/v2/timeclock/status", (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                return Reply.Json(Status(store, Store.Int(user["id"])));
            });

            // C2: opens a work entry; refused while clocked in or at lunch.
            app.MapPost("/api/v2/timeclock/clock-in", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                if (Open(store, userId, "lunch") != null)
                    return Reply.Error(409, "Unable to clock in: Currently at lunch");
                if (Open(store, userId, "work") != null)
                    return Reply.Error(409, "Unable to clock in: Already clocked in");
                int jobCode = form.Int("job_code_id") > 0 ? form.Int("job_code_id") : DefaultJobCode(user);
                if (jobCode > 0 && FindJobCode(user, jobCode) == null)
                    return Reply.Error(422, "That job code is not assigned to you");
                var entry = OpenEntry(store, userId, "work", form, jobCode);
                AddNote(store, entry, form, userId, "Clock in");
                return Reply.Json(store.Present(Slug, entry));
            });

            // C3: closes the work entry and any open log entry.
            app.MapPost("/api/v2/timeclock/clock-out", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                if (Open(store, userId, "lunch") != null)
                    return Reply.Error(409, "Unable to clock out: Currently at lunch");
                var work = Open(store, userId, "work");
                if (work == null)
                    return Reply.Error(409, "Unable to clock out: Not clocked in");
                var log = Open(store, userId, "log");
                if (log != null)
                    CloseEntry(store, log, form, userId);
                CloseEntry(store, work, form, userId);
                AddNote(store, work, form, userId, "Clock out");
                return Reply.Json(store.Present(Slug, work));
            });

            // C4: closes the work and log entries and opens a lunch entry; answers the status.
            app.MapPost("/api/v2/timeclock/start-lunch", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                if (Open(store, userId, "lunch") != null)
                    return Reply.Error(409, "Unable to start lunch: Already at lunch");
                var work = Open(store, userId, "work");
                if (work == null)
                    return Reply.Error(409, "Unable to start lunch: Not Clocked In");
                var log = Open(store, userId, "log");
                if (log != null)
                    CloseEntry(store, log, form, userId);
                CloseEntry(store, work, form, userId);
                var lunch = OpenEntry(store, userId, "lunch", form, 0);
                lunch["resume_job_code_id"] = Store.Int(work["job_code_id"]);
                AddNote(store, lunch, form, userId, "Lunch");
                return Reply.Json(Status(store, userId));
            });

            // C5: closes the lunch entry and opens a new work entry; answers the closed lunch and
            // the new work entry.
            app.MapPost("/api/v2/timeclock/end-lunch", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                var lunch = Open(store, userId, "lunch");
                if (lunch == null)
                    return Reply.Error(409, "Unable to end lunch: Not at lunch");
                int jobCode = form.Int("job_code_id") > 0 ? form.Int("job_code_id") : Store.Int(lunch["resume_job_code_id"]);
                if (jobCode > 0 && FindJobCode(user, jobCode) == null)
                    return Reply.Error(422, "That job code is not assigned to you");
                CloseEntry(store, lunch, form, userId);
                var work = OpenEntry(store, userId, "work", form, jobCode > 0 ? jobCode : DefaultJobCode(user));
                AddNote(store, work, form, userId, "Back from lunch");
                return Reply.Json(new JObject
                {
                    ["timeEntry"] = store.Present(Slug, work),
                    ["lunchEntry"] = store.Present(Slug, lunch),
                    ["logEntry"] = null
                });
            });

            // C6: opens a log entry against ref_type/ref while clocked in.
            app.MapPost("/api/v2/timeclock/start-log-time", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                var work = Open(store, userId, "work");
                if (work == null)
                    return Reply.Error(409, "Unable to log time: Not Clocked In.");
                if (Open(store, userId, "log") != null)
                    return Reply.Error(409, "Unable to log time: Already logging time");
                var refType = form["ref_type"];
                var target = store.Registered(refType) == null ? null : store.FindRecord(refType, form.Int("ref"));
                if (target == null)
                    return Reply.NotFound("Unable to log time: The record to log to was not found");
                var log = OpenEntry(store, userId, "log", form, Store.Int(work["job_code_id"]));
                log["ref"] = Store.Int(target["id"]);
                log["ref_type"] = refType;
                log["ref_title"] = Store.Text(target["title"]);
                log["parent_id"] = Store.Int(target["id"]);
                log["parent_type"] = refType;
                log["title"] = Title(log);
                AddNote(store, log, form, userId, "Log time");
                return Reply.Json(store.Present(Slug, log));
            });

            // C7: closes the log entry (job_code_id, if sent, becomes its job code).
            app.MapPost("/api/v2/timeclock/end-log-time", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                int userId = Store.Int(user["id"]);
                var log = Open(store, userId, "log");
                if (log == null)
                    return Reply.Error(409, "Unable to end log time: Not logging time");
                if (form.Int("job_code_id") > 0)
                {
                    if (FindJobCode(user, form.Int("job_code_id")) == null)
                        return Reply.Error(422, "That job code is not assigned to you");
                    log["job_code_id"] = form.Int("job_code_id");
                }
                CloseEntry(store, log, form, userId);
                AddNote(store, log, form, userId, "Log time");
                return Reply.Json(store.Present(Slug, log));
            });
        }

        /// <summary>STATUS: the open work entry (null at lunch), the open lunch and the open log entry.</summary>
        static JObject Status(Store store, int userId)
        {
            JToken Shown(JObject entry) => entry == null ? JValue.CreateNull() : store.Present(Slug, entry);
            return new JObject
            {
                ["timeEntry"] = Shown(Open(store, userId, "work")),
                ["lunchEntry"] = Shown(Open(store, userId, "lunch")),
                ["logEntry"] = Shown(Open(store, userId, "log"))
            };
        }

        static JObject Open(Store store, int userId, string kind)
        {
            return store.Records(Slug).OfType<JObject>().LastOrDefault(e =>
                !Store.IsDeleted(e) && Store.Int(e["owner"]) == userId && Store.Text(e["kind"]) == kind && IsOpen(e));
        }

        static bool IsOpen(JObject entry)
        {
            return entry["end"] == null || entry["end"].Type == JTokenType.Null || Store.Text(entry["end"]).Length == 0;
        }

        static JObject OpenEntry(Store store, int userId, string kind, Form form, int jobCode)
        {
            var now = Store.Now();
            var entry = new JObject
            {
                ["kind"] = kind,
                ["start"] = now,
                ["end"] = null,
                ["code"] = kind == "lunch" ? "LUNCH" : kind == "log" ? "LOG" : "REG",
                ["approved"] = 0,
                ["ref"] = 0,
                ["ref_type"] = "",
                ["ref_title"] = "",
                ["job_code_id"] = jobCode,
                ["note_count"] = 0,
                ["clock_in_location"] = form["location"],
                ["clock_in_address"] = form["address"],
                ["clock_out_location"] = "",
                ["clock_out_address"] = "",
                ["owner"] = userId,
                ["created_at"] = now
            };
            entry["title"] = Title(entry);
            FillTimes(entry);
            return store.AddRecord(Slug, entry, userId);
        }

        static void CloseEntry(Store store, JObject entry, Form form, int userId)
        {
            var now = Store.Now();
            entry["end"] = now;
            entry["clock_out_location"] = form["location"];
            entry["clock_out_address"] = form["address"];
            entry["updated_at"] = now;
            FillTimes(entry);
            store.LogChange(Slug, Store.Int(entry["id"]), "end", "", Store.DateText(now), userId);
        }

        /// <summary>The typed note of an action becomes a note activity of the entry.</summary>
        static void AddNote(Store store, JObject entry, Form form, int userId, string title)
        {
            var note = form["notes"].Trim();
            if (note.Length == 0)
                return;
            var activities = store.List("activities");
            activities.Add(new JObject
            {
                ["id"] = Store.NextId(activities),
                ["object_type"] = Slug,
                ["object_id"] = Store.Int(entry["id"]),
                ["type"] = "note",
                ["title"] = title,
                ["data"] = note,
                ["assigned_to"] = 0,
                ["created_by"] = userId,
                ["created_at"] = Store.Now()
            });
            entry["note_count"] = Store.Int(entry["note_count"]) + 1;
        }

        /// <summary>"Work 5/13/2026", "Lunch 5/13/2026" or "Logged to {record} 5/13/2026".</summary>
        static string Title(JObject entry)
        {
            Store.TryDate(Store.Text(entry["start"]), out var start);
            var kind = Store.Text(entry["kind"]);
            var label = kind == "lunch" ? "Lunch" : kind == "log" ? "Logged to " + Store.Text(entry["ref_title"]) : "Work";
            return label + " " + start.ToLocalTime().ToString("M/d/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>time_in, time_out (local "h:mm tt") and total_time ("h:mm") from start/end.</summary>
        static void FillTimes(JObject entry)
        {
            if (!Store.TryDate(Store.Text(entry["start"]), out var start))
                return;
            entry["time_in"] = start.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture);
            bool closed = Store.TryDate(Store.Text(entry["end"]), out var end);
            entry["time_out"] = closed ? end.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture) : "";
            entry["total_time"] = Duration((closed ? end : DateTime.UtcNow) - start);
        }

        static string Duration(TimeSpan span)
        {
            if (span < TimeSpan.Zero)
                span = TimeSpan.Zero;
            return ((int)span.TotalHours).ToString(CultureInfo.InvariantCulture) + ":" + span.Minutes.ToString("00", CultureInfo.InvariantCulture);
        }

        // TE as sent: an open entry's running total, and job_code (JOBCODE of the owner) or null.
        static void Present(Store store, JObject entry)
        {
            if (IsOpen(entry))
            {
                entry["end"] = null;
                FillTimes(entry);
            }
            var owner = store.FindUser(Store.Int(entry["owner"]));
            var jobCode = owner == null ? null : FindJobCode(owner, Store.Int(entry["job_code_id"]));
            entry["job_code"] = jobCode == null ? JValue.CreateNull() : jobCode.DeepClone();
        }

        static JObject FindJobCode(JObject user, int id)
        {
            return (user["job_codes"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(j => Store.Int(j["id"]) == id);
        }

        static int DefaultJobCode(JObject user)
        {
            var codes = (user["job_codes"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            var chosen = codes.FirstOrDefault(j => Store.Int(j["pivot"]?["is_default"]) == 1) ?? codes.FirstOrDefault();
            return chosen == null ? 0 : Store.Int(chosen["id"]);
        }
    }
}
