// Stand-in for the CRM server: the CRM app's login, session and app-start endpoints
// (server-api.md section 2: A1 branding, A2 login, A3 user check, A4 logout, A5 app config,
// A6 dashboard calendar feed) and the images it links to.
using Newtonsoft.Json.Linq;

namespace Server
{
    static class CoreApi
    {
        public static void Map(WebApplication app, Store store)
        {
            // A1: no token; runs before login.
            app.MapGet("/api/v2/settings/branding", () =>
            {
                var branding = store.Map("branding");
                return Reply.Json(new JObject
                {
                    ["primary_color"] = Store.Text(branding["primary_color"]),
                    ["secondary_color"] = Store.Text(branding["secondary_color"]),
                    ["background_color"] = Store.Text(branding["background_color"]),
                    ["logo_url"] = Store.Text(branding["logo_url"])
                });
            });

            // A2: form username (or email), password → {token, user}; 401 on bad credentials.
            app.MapPost("/api/v2/auth/login", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = store.FindUserByLogin(form["username"]);
                if (user == null || form["password"].Length == 0 || Store.Text(user["password"]) != form["password"])
                    return Reply.Error(401, "Username or password incorrect");
                return Reply.Json(new JObject
                {
                    ["token"] = store.IssueToken(user),
                    ["user"] = store.PublicUser(user)
                });
            });

            // A3: the token's user, or 401.
            app.MapGet("/api/v2/auth/user", (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                return Reply.Json(store.PublicUser(user));
            });

            // A4: revokes the token (an unknown token is already signed out).
            app.MapPost("/api/v2/auth/logout", (HttpContext ctx) =>
            {
                store.Tokens.Remove(Store.BearerToken(ctx));
                return Reply.Json(new JObject { ["message"] = "Logged out" });
            });

            // A5: everything the app loads at start, each key handed to one runtime service.
            app.MapGet("/api/v2/settings/app-config", (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                return Reply.Json(new JObject
                {
                    ["modules"] = store.Map("modules"),
                    ["settings"] = store.Map("settings"),
                    ["objects"] = store.List("objects"),
                    ["milestones"] = new JArray(store.List("milestones").OrderBy(m => Store.Int(m["sort_order"]))),
                    ["statuses"] = new JArray(store.List("statuses").OrderBy(s => Store.Int(s["sort_order"]))),
                    ["users"] = new JArray(store.List("users").OfType<JObject>().Select(store.PublicUser)),
                    ["fields"] = store.List("fields"),
                    ["forms"] = store.List("forms"),
                    ["layouts"] = store.List("layouts"),
                    ["column_groups"] = store.List("column_groups"),
                    ["default_columns"] = store.Map("default_columns"),
                    ["user"] = store.PublicUser(user)
                });
            });

            // A6: the calendar feed named by the dashboard calendar widget's url setting. Query start/end
            // (any date form) limit the events to those overlapping the range.
            app.MapGet("/api/v2/calendar/events", (HttpContext ctx) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var query = Form.Query(ctx.Request);
                bool hasFrom = Store.TryDate(query["start"], out var from);
                bool hasTo = Store.TryDate(query["end"], out var to);
                var events = store.List("events").OfType<JObject>().Where(ev =>
                {
                    Store.TryDate(Store.Text(ev["start"]), out var start);
                    if (!Store.TryDate(Store.Text(ev["end"]), out var end))
                        end = start;
                    return (!hasFrom || end >= from) && (!hasTo || start <= to);
                });
                return Reply.Json(new JArray(events.OrderBy(ev => Store.Text(ev["start"]))));
            });

            // Images named by seed data (e.g. branding logo_url "{base_url}/images/logo.png"),
            // served without a token as the app's image loader sends none.
            app.MapGet("/images/{name}", (string name) =>
            {
                var path = Path.Combine(store.SeedDirectory, "images", Path.GetFileName(name));
                if (!File.Exists(path))
                    return Results.NotFound();
                return Results.File(File.ReadAllBytes(path), ContentType(path));
            });
        }

        public static string ContentType(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }
    }
}
