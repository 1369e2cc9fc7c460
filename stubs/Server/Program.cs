// Stand-in for the CRM server: `dotnet run --project stubs/Server [port]` serves it on
// https://localhost:5443 (or the port given) until Ctrl+C.
var app = Server.Host.Start(args.Length > 0 ? int.Parse(args[0]) : 5443);
app.WaitForShutdown();
