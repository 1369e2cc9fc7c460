using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;

namespace CylaNix.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free localhost port with a fresh store.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        readonly WebApplication server;

        public string Host { get; }

        /// <summary>The server's store, to check what a job saved where no endpoint reads it back.</summary>
        public Server.Store Store => (Server.Store)server.Services.GetService(typeof(Server.Store));

        public ServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Server.Host.Start(port);
            Host = "localhost:" + port;
        }

        public void Dispose() => server.StopAsync().Wait();
    }
}
