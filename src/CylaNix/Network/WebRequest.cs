/*
 * Sends one synchronous HTTPS request built from public properties and reports the outcome through
 * events rather than return values. Callers or subclasses set method, url, data and flags,
 * subscribe to DataReceived, StreamReady or HTTPError, then call SendRequest. SendRequest checks
 * host and path, builds the URL and headers, writes a JSON, multipart or form-encoded body for
 * POST and DELETE, and reads the response. Success raises StreamReady when GetStream is set,
 * otherwise DataReceived with the body text; a WebException or failed local check raises HTTPError
 * with a mapped code and message.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

using Newtonsoft.Json;


namespace CylaNix.Network
{
    public class WebRequest : IDisposable
    {
        public event EventHandler<WebRequestResponce> DataReceived;
        public event EventHandler<HTTPErrorEventArgs> HTTPError;
        public event EventHandler<HTTPResponseStream> StreamReady;

        protected HttpWebRequest request;
        /// <summary>
        /// Set by SendRequest before the response is read; OnDataReceived takes its status code
        /// from here.
        /// </summary>
        protected HttpWebResponse response;

        /// <summary>
        /// Form-encoded body bytes, filled only in the form-encoded branch of SendRequest.
        /// </summary>
        protected byte[] requestData;
        protected string responseString;

        /// <summary>
        /// Made fresh on each multipart send; DoUploadFile needs it set before it writes.
        /// </summary>
        protected string requestBoundary;
        protected string _appVersionHeader = "X-CRM-APP-VERSION";

        /// <summary>
        /// Null until a send completes without GetStream.
        /// </summary>
        public string Response { get { return this.responseString; } }

        /// <summary>
        /// Compared as an exact string: only "POST" and "DELETE" get a body, and only "GET" gets
        /// data as a query string.
        /// </summary>
        public string method { get; set; } = "POST";
        public string url { get; set; }
        public object data { get; set; }
        public bool asBody { get; set; }
        public bool UploadFile { get; set; }
        public string UploadFileKey { get; set; }
        public string UploadFilePath { get; set; }
        public string UploadFileType { get; set; }
        public bool GetStream { get; set; }
        public bool AllowRedirect { get; set; }
        public string RequestToken { get; set; }
        public string Host { get; set; }
        public bool ExpectsJSONResponse { get; set; }
        public string AppVersion { get; set; }
        public string UserAgent { get; set; }
        
        public WebRequest() { }
         
        /// <summary>
        /// Does in one call what the subclass constructors do; the defaults give a form-encoded
        /// POST.
        /// </summary>
        public WebRequest(string url, object data, string method = "POST", bool asBody = false, bool uploadFile = false, string uploadFileKey = "file", string uploadFilePath = "", string uploadFileType = "application/octet-stream")
        {
            this.url = url;
            this.data = data;
            this.method = method;
            this.asBody = asBody;
            this.UploadFile = uploadFile;
            this.UploadFileKey = uploadFileKey;
            this.UploadFilePath = uploadFilePath;
            this.UploadFileType = uploadFileType;
        }

        public virtual void SendRequest()
        {
            // Local check failures use code 0, so handlers can tell them apart from HTTP statuses.
            if(String.IsNullOrEmpty(Host))
            {
                OnHTTPError(0, "Not host set");
                return;
            }

            if(!this.url.StartsWith("/"))
            {
                OnHTTPError(0, "Invalid URL");
                return;
            }

            string URL = "https://" + Host + url;

            // data is appended as given, without encoding; an empty string still adds a bare "?".
            if (this.method == "GET" && this.data != null)
            {
                URL += "?" + data;
            }

            request = (HttpWebRequest)System.Net.WebRequest.Create(URL);
            request.UserAgent = UserAgent;
            request.Method = method;
            request.AllowAutoRedirect = AllowRedirect;
            // Bypasses any cache so each call reaches the server.
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

            if (ExpectsJSONResponse)
            {
                request.Accept = "application/json";
            }

            if(!String.IsNullOrEmpty(RequestToken))
            {
                request.Headers["Authorization"] = "Bearer " + RequestToken;
            }

            request.Headers[_appVersionHeader] = AppVersion;

            try
            {
                // The body mode is chosen twice: here for the content headers, which must be set
                // before GetRequestStream opens the body, and again below for the matching write.
                // asBody wins over UploadFile, and an upload without a path falls back to form
                // encoding.
                if(this.method == "POST" || this.method == "DELETE")
                {
                    if (asBody)
                    {
                        request.ContentType = "application/json";
                    } else if (UploadFile && !String.IsNullOrEmpty(UploadFilePath))
                    {
                        // Tick-based hex boundary; per the multipart format it must not occur
                        // inside the fields or file bytes.
                        requestBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
                        request.ContentType = "multipart/form-data; boundary=" + requestBoundary;
                    } else {
                        request.ContentType = "application/x-www-form-urlencoded";

                        // data must be a string here or the cast throws, and only WebException is
                        // caught below.
                        requestData = Encoding.UTF8.GetBytes((String)this.data);
                        request.ContentLength = requestData.Length;
                    }

                    using (Stream stream = request.GetRequestStream())
                    {
                        if (asBody)
                        {
                            using (var sw = new StreamWriter(stream))
                            {
                                // Any object is serialized to JSON, so this mode accepts
                                // non-string data.
                                String dataString = Newtonsoft.Json.JsonConvert.SerializeObject(this.data);
                                sw.Write(dataString);
                                sw.Flush();
                                sw.Close();
                            }
                        } else if (UploadFile && !String.IsNullOrEmpty(UploadFilePath))
                        {
                            DoUploadFile(stream);
                        } else {                            
                            WriteToStream(stream, requestData);
                        }
                    }
                }                

                // Non-success statuses arrive as a WebException with ProtocolError status and are
                // handled in the catch.
                response = (HttpWebResponse)request.GetResponse();

                using (response)
                {
                    // The stream is handed out inside the using block, so StreamReady handlers
                    // must finish reading before they return; the response is disposed afterwards.
                    if (this.GetStream)
                    {
                        OnStreamReady(response.GetResponseStream());
                    } else
                    {
                        using (var stream = response.GetResponseStream())
                        {
                            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                            responseString = reader.ReadToEnd();
                        }

                        OnDataReceived();
                    }
                }
            }
            catch(WebException ex)
            {
                // Only WebException reaches here; file, cast or serialization errors propagate to
                // the caller.
                String message = "";
                int code = 0;

                HttpWebResponse httpRsp = ex.Response as HttpWebResponse;

                // Example: a 401 is reported as code 403 "Access Denied", while a status with no
                // case here keeps its own code and the server's status description. Failures with
                // no HTTP response, such as a timeout, keep code 0 and the exception message.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    code = (int)httpRsp.StatusCode;

                    if((int)httpRsp.StatusCode == 404)
                    {
                        message = "Resource not found";
                        code = 404;
                    }
                    else if ((int)httpRsp.StatusCode == 401)
                    {
                        message = "Access Denied";
                        code = 403;
                    } else if ((int)httpRsp.StatusCode == 410)
                    {
                        message = "App Update Required";
                        code = 410;
                    } else if ((int)httpRsp.StatusCode == 500)
                    {
                        message = "Server Error";
                        code = 500;
                    } else if ((int)httpRsp.StatusCode == 503)
                    {
                        message = "Service Unavailable";
                        code = 503;
                    } else 
                    {
                        message = httpRsp.StatusDescription;
                    }
                }
                else
                {
                    message = ex.Message;
                }

                // Exact match, so a content type carrying a charset parameter skips body parsing.
                if (httpRsp != null && httpRsp.ContentType == "application/json")
                {
                    try
                    {
                        ApplicationErrorResponse appResponse = new ApplicationErrorResponse();


                        String rjson = "";

                        using (var stream = httpRsp.GetResponseStream())
                        {
                            rjson = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        }

                        if (!String.IsNullOrEmpty(rjson))
                        {
                            appResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApplicationErrorResponse>(rjson);
                            // The server's message overrides the default text. Parse errors, or a
                            // body without a message, keep the default.
                            message = appResponse.message ?? message;
                        }
                    }
                    catch (Exception)
                    {
                    
                    }
                }

                // Closing frees the connection held by the error response; httpRsp is null when
                // the failure had no response.
                httpRsp?.Close();

                OnHTTPError(code, message);
            }
        }

        public void OnDataReceived()
        {
            // StatusCode is the enum name, e.g. HttpStatusCode.OK becomes "OK", not "200".
            EventHandler<WebRequestResponce> handler = DataReceived;
            if (handler != null)
            {
                WebRequestResponce e = new WebRequestResponce();
                e.Data = responseString;
                e.StatusCode = response.StatusCode.ToString();
                handler(this, e);
            }
        }

        public void OnHTTPError(int code, string message)
        {
            EventHandler<HTTPErrorEventArgs> handler = this.HTTPError;

            if (handler != null)
            {
                HTTPErrorEventArgs e = new HTTPErrorEventArgs();
                e.Code = code;
                e.Message = message;
                handler(this, e);
            }
        }

        public void OnStreamReady(Stream s)
        {
            EventHandler<HTTPResponseStream> handler = this.StreamReady;
            if(handler != null)
            {
                HTTPResponseStream e = new HTTPResponseStream();
                e.Stream = s;
                handler(this, e);
            }
        }

        /// <summary>
        /// Writes one part per field parsed from data as a query string, then the file part, then
        /// the closing boundary. For data "a=1&amp;b=2" this gives parts a with 1 and b with 2
        /// before the file. Values are written as parsed, without URL decoding, and the whole file
        /// is read into memory.
        /// </summary>
        private void DoUploadFile(Stream stream)
        {
            string format = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";

            bool fieldWritten = false;

            if (this.data != null)
            {
                string fieldAttachmentFormat = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                Dictionary<string,string> fields = ParseQueryString((String)this.data);

                foreach (string key in fields.Keys)
                {
                    // A CRLF ends the previous part before the next boundary line.
                    if (fieldWritten)
                    {
                        WriteToStream(stream, "\r\n");
                    }

                    WriteToStream(stream, "--" + requestBoundary + "\r\n");
                    WriteToStream(stream, string.Format(fieldAttachmentFormat, key, fields[key]));
                    fieldWritten = true;
                }
            }

            if (fieldWritten)
            {
                WriteToStream(stream, "\r\n");
            }

            WriteToStream(stream, "--" + this.requestBoundary + "\r\n");
            // Only the file's name, without its directory, goes into the filename parameter.
            WriteToStream(stream, string.Format(format, this.UploadFileKey, Path.GetFileName(this.UploadFilePath), this.UploadFileType));
            WriteToStream(stream, File.ReadAllBytes(this.UploadFilePath));
            WriteToStream(stream, "\r\n--" + this.requestBoundary + "--\r\n");
        }

        private void WriteToStream(Stream s, string data)
        {
            WriteToStream(s, Encoding.UTF8.GetBytes(data));
        }

        private void WriteToStream(Stream s, byte[] bytes)
        {
            s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Splits on &amp; into a name and an optional =value; "?" cannot be part of a name, so a
        /// leading "?" is skipped. "?a=1&amp;b" gives a with "1" and b with "", and a repeated name
        /// makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> ParseQueryString(string query) 
        { 
          return Regex.Matches(query, "([^?=&]+)(=([^&]*))?").Cast<Match>().ToDictionary(x => x.Groups[1].Value, x => x.Groups[3].Value);
        }

        /// <summary>
        /// Only drops references; the response is disposed by SendRequest's using block or closed
        /// in its catch.
        /// </summary>
        public void Dispose()
        {
            request = null;            
            responseString = null;
            requestData = null;
        }
    }    
}
