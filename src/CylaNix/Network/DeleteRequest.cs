/*
 * Sets up a DELETE; data goes as JSON when asBody is true, otherwise as a form-encoded string.
 */
using System;
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class DeleteRequest : WebRequest
    {
        public DeleteRequest(string url, Object data, bool asBody = false)
        {
            this.url = url;
            this.data = data;
            this.method = "DELETE";
            this.asBody = asBody;
        }
    }
}
