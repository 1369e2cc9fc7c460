/*
 * Sets up a GET whose argument string is appended after "?" to the URL; it never sends a body.
 */
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class GetRequest : WebRequest
    {
        public GetRequest(string url, string arguments = "")
        {
            this.url = url;
            this.data = arguments;
            this.method = "GET";
            this.asBody = false;
        }
    }
}
