/*
 * Sets up a POST; asBody sends data serialized as JSON, otherwise data must be a form-encoded
 * string.
 */
using System;
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class PostRequest : WebRequest
    {
        public PostRequest(string url, Object data, bool asBody = false)
        {
            this.url = url;
            this.data = data;
            this.method = "POST";
            this.asBody = asBody;
        }
    }
}
