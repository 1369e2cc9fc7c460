// Stand-in for the CRM server: the endpoints that relate records to their parents and count them
// (server-api.md 4.5: C18 deal counts, C19 project counts, C20 a parent's contacts, C21 add a
// client to a company, C22/C23 DDI file upload and attach), deal and project profits, and the
// seeded files' bytes. A seeded file record names its bytes with `seed_file` (a file in
// seed/files); DDI uploads keep their PDF as a file record (object_type ddi_file) served by B11.
using Newtonsoft.Json.Linq;

namespace Server
{
    static class RelationsApi
    {
        static readonly string[] DealTypes = { "re_purchase", "re_sale" };
        static readonly string[] ProjectTypes = { "solar", "hvac", "roofing", "windows", "it" };

        public static void Map(WebApplication app, Store store)
        {
            foreach (JObject file in store.Records("file"))
            {
                var path = Path.Combine(store.SeedDirectory, "files", Path.GetFileName(Store.Text(file["seed_file"])));
                if (Store.Text(file["seed_file"]).Length > 0 && File.Exists(path))
                    store.Files[Store.Int(file["id"])] = new StoredFile { Bytes = File.ReadAllBytes(path), ContentType = Store.Text(file["type"]) };
            }

            foreach (var slug in DealTypes.Select(t => "deal_" + t).Append("deal"))
                store.Presenters[slug] = deal => deal["profit"] = Number(deal["price"]) - Number(deal["costs"]);
            foreach (var slug in ProjectTypes.Select(t => "project_" + t).Append("project"))
                store.Presenters[slug] = project => project["profit"] = Number(project["price"]) - Number(project["cost"]);

            // C18: live deals of each type, of the client if client_id is given.
            app.MapPost("/api/v1/crmobjects/deal/count", async (HttpContext ctx) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                return Reply.Json(Counts(store, "deal_", DealTypes, form.Int("client_id")));
            });

            // C19: live projects of each type, of the client if client_id is given.
            app.MapPost("/api/v1/crmobjects/project/count", async (HttpContext ctx) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                return Reply.Json(Counts(store, "project_", ProjectTypes, form.Int("client_id")));
            });

            // C20: the contacts of a parent record, with the list query of B1.
            app.MapPost("/api/v2/crmobjects/{parentType}/contacts/{parentId}", async (HttpContext ctx, string parentType, string parentId) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                if (store.Registered(parentType) == null || store.FindRecord(parentType, Store.ParseInt(parentId)) == null)
                    return Reply.NotFound();
                var form = await Form.Read(ctx.Request);
                form.Data["parent_id"] = Store.ParseInt(parentId).ToString();
                form.Data["parent_type"] = parentType;
                return ObjectsApi.List(store, "contact", form);
            });

            // C21: the client joins the company (company_id and the company name it shows).
            app.MapPost("/api/v2/crmobjects/company/{companyId}/add-client", async (HttpContext ctx, string companyId) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var company = store.FindRecord("company", Store.ParseInt(companyId));
                if (company == null)
                    return Reply.NotFound("Company not found");
                var client = store.FindRecord("client", form.Int("client_id"));
                if (client == null)
                    return Reply.NotFound("Client not found");
                int userId = Store.Int(user["id"]);
                int clientId = Store.Int(client["id"]);
                var before = Store.Text(client["company_id"]);
                var name = Store.Text(company["title"]);
                if (before != Store.Text(company["id"]))
                    store.LogChange("client", clientId, "company_id", before, Store.Text(company["id"]), userId);
                if (Store.Text(client["company"]) != name)
                    store.LogChange("client", clientId, "company", Store.Text(client["company"]), name, userId);
                client["company_id"] = Store.Int(company["id"]);
                client["company"] = name;
                client["updated_at"] = Store.Now();
                return Reply.Json(store.Present("client", client));
            });

            // C22: multipart template, security, pages and the PDF part ddi_file.
            app.MapPost("/api/v1/crmobjects/ddi_file/upload", async (HttpContext ctx) => { return await Ddi(store, ctx, false); });

            // C23: the same with tags.
            app.MapPost("/api/v1/crmobjects/ddi_file/attach", async (HttpContext ctx) => { return await Ddi(store, ctx, true); });
        }

        static JObject Counts(Store store, string prefix, string[] types, int clientId)
        {
            var counts = new JObject();
            foreach (var type in types)
                counts[type] = store.Records(prefix + type).OfType<JObject>()
                    .Count(r => !Store.IsDeleted(r) && (clientId <= 0 || Store.Int(r["client_id"]) == clientId));
            return counts;
        }

        static async Task<Reply> Ddi(Store store, HttpContext ctx, bool withTags)
        {
            var user = store.CurrentUser(ctx);
            if (user == null)
                return Reply.Unauthorized();
            if (!ctx.Request.HasFormContentType)
                return Reply.Error(422, "No file received");
            var form = await Form.Read(ctx.Request);
            var upload = form.Files?.GetFile("ddi_file");
            if (upload == null || upload.Length == 0)
                return Reply.Error(422, "No file received");
            if (form["template"].Trim().Length == 0)
                return Reply.Error(422, "A template is required");
            using var memory = new MemoryStream();
            await upload.CopyToAsync(memory);
            int userId = Store.Int(user["id"]);

            var fileName = Path.GetFileName(upload.FileName ?? "scan.pdf");
            var contentType = string.IsNullOrEmpty(upload.ContentType) ? CoreApi.ContentType(fileName) : upload.ContentType;
            var ddi = store.AddRecord("ddi_file", new JObject
            {
                ["title"] = fileName,
                ["filename"] = fileName,
                ["template"] = form["template"],
                ["security"] = form["security"],
                ["pages"] = form.Int("pages"),
                ["tags"] = withTags ? form["tags"] : "",
                ["type"] = contentType
            }, userId);

            var files = store.Records("file");
            int fileId = Store.NextId(files);
            var url = "{base_url}/files/" + fileId + "/" + Uri.EscapeDataString(fileName);
            store.AddRecord("file", new JObject
            {
                ["id"] = fileId,
                ["title"] = fileName,
                ["object_type"] = "ddi_file",
                ["object_id"] = Store.Int(ddi["id"]),
                ["filename"] = fileName,
                ["type"] = contentType,
                ["path"] = "files/" + fileId + "/" + fileName,
                ["icon"] = "file",
                ["url"] = url
            }, userId);
            store.Files[fileId] = new StoredFile { Bytes = memory.ToArray(), ContentType = contentType };
            ddi["file_id"] = fileId;
            ddi["url"] = url;
            return Reply.Json(store.Present("ddi_file", ddi));
        }

        static decimal Number(JToken token)
        {
            return decimal.TryParse(Store.Text(token), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : 0;
        }
    }
}
