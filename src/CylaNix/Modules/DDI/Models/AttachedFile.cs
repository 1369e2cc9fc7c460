/*
 * Uploads a PDF that already exists on the device, together with its template, security, page
 * count and tags, and keeps the result on the instance. Upload runs the request on a thread-pool
 * task. The response handler sets FileUploaded and deserializes the returned body into DDIFile.
 * The error handler clears FileUploaded and records "code: message" in FileUploadError.
 */
using CylaNix.App.Network;
using CylaNix.Network;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading.Tasks;

namespace CylaNix.Modules.DDI.Models
{
    using Task = System.Threading.Tasks.Task;
    using FileUploadRequest = CylaNix.App.Network.FileUploadRequest;
	public class AttachedFile
	{
        public String FileUploadError { get; private set; } = "";
        public int PageCount;
        public string Template;
        public string Security;
        public string Tags;
        public bool FileUploaded { get; private set; }
        public string FilePath { get; private set; }
        public DDIFile DDIFile { get; set; }

        public AttachedFile(string template, string security, string path)
        {
            this.Template = template;
            this.Security = security;
            this.FilePath = path;
        }

        public Task Upload()
        {
            return Task.Run(() =>
            {
                // Template, Security and Tags are URL-encoded, while PageCount is appended as a
                // plain integer. A null Tags encodes to null and so adds nothing after "tags=".
                using (FileUploadRequest request = new FileUploadRequest("/api/v1/crmobjects/ddi_file/attach", "template=" + WebUtility.UrlEncode(Template) + "&security=" + WebUtility.UrlEncode(Security) + "&pages=" + PageCount + "&tags=" + WebUtility.UrlEncode(Tags), "ddi_file", FilePath, "application/pdf"))
                {
                    request.DataReceived += (object s, WebRequestResponce d) =>
                    {
                        string data = d.Data;
                        // An empty or null body leaves FileUploaded and DDIFile unchanged.
                        if (data != null && data.Length > 0)
                        {
                            FileUploaded = true;
                            DDIFile = (DDIFile)JsonConvert.DeserializeObject(data, typeof(DDIFile));
                        }
                    };

                    request.HTTPError += (s, d) =>
                    {
                        FileUploaded = false;
                        FileUploadError = d.Code + ": " + d.Message;
                    };
                    request.SendRequest();
                }
            });
        }
    }
}
