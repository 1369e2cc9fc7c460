// Stand-in for the CRM server: starts it (HTTPS on 127.0.0.1, committed localhost certificate)
// with a fresh in-memory store loaded from seed/*.json.
//
// How to add an area (a module's endpoints):
//   1. Write Api/<Area>.cs: `static class <Area>Api { public static void Map(WebApplication app, Store store) { app.MapPost(...); } }`.
//      Read bodies with `await Form.Read(ctx.Request)` (GET: `Form.Query(ctx.Request)`), check the
//      bearer with `store.CurrentUser(ctx)` (null → `Reply.Unauthorized()`), answer with
//      `Reply.Json(...)` / `Reply.Error(code, message)`; keep data under your own top-level key
//      (`store.List("name")`, `store.Map("name")`) or as records (`store.Records(slug)`).
//   2. Put its seed data in seed/<area>.json (top-level keys merged into the store).
//   3. Add one line below: `<Area>Api.Map(app, store);`
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Server
{
    public static class Host
    {
        /// <summary>
        /// Starts the server on https://localhost:{port} and returns once it listens. Each call
        /// gets its own store, freshly loaded from the seed files.
        /// </summary>
        public static WebApplication Start(int port)
        {
            var baseDir = AppContext.BaseDirectory;
            var store = Store.Load(Path.Combine(baseDir, "seed"));
            var certificate = X509Certificate2.CreateFromPemFile(
                Path.Combine(baseDir, "localhost.pem"), Path.Combine(baseDir, "localhost.key"));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(Host).Assembly.GetName().Name,
                ContentRootPath = baseDir
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(store);
            builder.WebHost.ConfigureKestrel(kestrel =>
                kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));

            var app = builder.Build();

            // One request at a time: handlers read and change the store without locks of their own.
            app.Use(async (ctx, next) =>
            {
                await store.Lock.WaitAsync();
                try { await next(); }
                finally { store.Lock.Release(); }
            });

            CoreApi.Map(app, store);
            ObjectsApi.Map(app, store);
            CustomerApi.Map(app, store);
            TimeClockApi.Map(app, store);
            TasksApi.Map(app, store);
            TicketsApi.Map(app, store);
            InventoryApi.Map(app, store);
            RelationsApi.Map(app, store);
            RedeemApi.Map(app, store);
            BillingApi.Map(app, store);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }
}
