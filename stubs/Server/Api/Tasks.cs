// Stand-in for the CRM server: the task and note modules (server-api.md 4.2). They have no routes
// of their own: task lists (the Tasks menu, the dashboard and record widgets) and notes are the
// generic object endpoints. What the server computes for them is here: a task's due flags and
// completion from its due date and status, and a note's rendered HTML from its text.
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class TasksApi
    {
        public static void Map(WebApplication app, Store store)
        {
            store.Presenters["task"] = task => PresentTask(store, task);
            store.Presenters["note"] = note => note["rendered_content"] = Render(Store.Text(note["content"]));
        }

        /// <summary>
        /// completed: the task has the last task status (the app treats it as done). due_today,
        /// due_this_week (Sunday to Saturday of this week) and overdue (before today, not done)
        /// follow from `due`; a task without a readable due date has none of them.
        /// </summary>
        static void PresentTask(Store store, JObject task)
        {
            var last = store.List("statuses").OfType<JObject>()
                .Where(s => Store.Text(s["object_type"]) == "task")
                .OrderBy(s => Store.Int(s["sort_order"])).LastOrDefault();
            bool completed = last != null && Store.Int(task["status"]) == Store.Int(last["id"]);
            task["completed"] = completed;

            bool hasDue = Store.TryDate(Store.Text(task["due"]), out var dueUtc);
            var due = dueUtc.ToLocalTime().Date;
            var today = DateTime.Today;
            var weekStart = today.AddDays(-(int)today.DayOfWeek);
            task["due_today"] = hasDue && due == today;
            task["due_this_week"] = hasDue && due >= weekStart && due < weekStart.AddDays(7);
            task["overdue"] = hasDue && !completed && due < today;
        }

        /// <summary>A note's text as HTML: escaped, blank lines start paragraphs, line breaks become &lt;br&gt;.</summary>
        static string Render(string content)
        {
            var paragraphs = Regex.Split(content.Replace("\r\n", "\n").Trim(), @"\n\s*\n")
                .Where(p => p.Trim().Length > 0)
                .Select(p => "<p>" + WebUtility.HtmlEncode(p.Trim()).Replace("\n", "<br>") + "</p>");
            return string.Concat(paragraphs);
        }
    }
}
