/*
 * App-level request types that fill in session and client details before handing off to the
 * network layer's SendRequest. The override first subscribes a handler that clears the login flag
 * on codes 403, 410 or 503. It then copies token, host and version from Settings and CRMApp. The
 * Post, Get and Delete variants set the same fields as their network-layer namesakes but inherit
 * this override.
 */
using System;
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.App.Network
{
    public class WebRequest : CylaNix.Network.WebRequest
    {
        public override void SendRequest()
        {
            // The base maps a server 401 to code 403, so an unauthorized reply also clears the
            // login flag; local failures use code 0 and leave it alone.
            HTTPError += (s, e) =>
            {
                switch (e.Code)
                {
                    case 403:
                    case 410:
                    case 503:
                        Runtime.Auth.isLoggedIn = false;
                        break;
                }
            };

            this.RequestToken = Settings.UserToken;
            this.Host = Settings.URL;
            this.AppVersion = CRMApp.Version;
            this.UserAgent =  "CRMApp/" + CRMApp.Version + " (" + Runtime.Platform + ")";

            base.SendRequest();
        }
    }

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
