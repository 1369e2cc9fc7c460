/*
 * Tracks one scanned PDF from a temporary file to an uploaded DDI file. The constructor stamps
 * DateScanned with local time and reserves a temp path. The class never writes that file, so the
 * scan must be saved to FilePath before Upload runs. Upload posts the file with template, security
 * and page count. On a non-empty response it sets FileUploaded, deserializes DDIFile and deletes
 * the local copy.
 */
using CylaNix.App.Network;
using CylaNix.Network;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace CylaNix.Modules.DDI.Models
{
    using Task = System.Threading.Tasks.Task;
    using FileUploadRequest = CylaNix.App.Network.FileUploadRequest;
    using File = System.IO.File;
    public class ScannedFile
	{
        public String FileUploadError { get; private set; } = "";
        public int PageCount;
        public string Template;
        public string Security;
        public DateTime DateScanned;

        public bool FileUploaded { get; private set; }
        public string FilePath { get; private set; }
        public DDIFile DDIFile { get; set; }

        public ScannedFile(string template, string security)
        {
            Template = template;
            Security = security;
            DateScanned = DateTime.Now;
            GetUniqueFilePath();
        }

        /// <summary>
        /// Draws GUID-based names in the temp directory until one does not exist yet. It only
        /// checks for the name and does not create the file.
        /// </summary>
        private void GetUniqueFilePath()
        {
            string dir = Path.GetTempPath();
            string name = "";
            string path;
            do
            {
                name = $"{Guid.NewGuid()}.pdf";
                path = Path.Combine(dir, name);
            }
            while (File.Exists(path));
            this.FilePath = path;
        }

        /// <summary>
        /// A missing file is skipped, so calling this twice, or after a successful upload, does
        /// nothing.
        /// </summary>
        public void DeleteFile()
        {
            if (File.Exists(this.FilePath))
            {
                File.Delete(this.FilePath);
            }
        }

        public Task Upload()
        {
            return Task.Run(() =>
            {
                using (FileUploadRequest request = new FileUploadRequest("/api/v1/crmobjects/ddi_file/upload", "template=" + WebUtility.UrlEncode(Template) + "&security=" + WebUtility.UrlEncode(Security) + "&pages=" + PageCount, "ddi_file", FilePath, "application/pdf"))
                {
                    request.DataReceived += (object s, WebRequestResponce d) =>
                    {
                        string data = d.Data;
                        if (data != null && data.Length > 0)
                        {
                            FileUploaded = true;
                            DDIFile = (DDIFile)JsonConvert.DeserializeObject(data, typeof(DDIFile));
                            DeleteFile();
                        }
                    };

                    // On an HTTP error the temp file is kept and FileUploadError holds "code:
                    // message". For example, Code 404 with Message "Not Found" gives "404: Not
                    // Found".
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
