/*
 * Sets up a multipart POST like the network-layer upload request, but on the app request class, so
 * sending first fills in token, host, version and user agent and hooks the logout handler.
 */
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.App.Network
{
    class FileUploadRequest : WebRequest
    {
        public FileUploadRequest(string url, string data, string uploadFileKey = "file", string uploadFilePath = "", string uploadFileType = "application/octet-stream")
        {
            this.method = "POST";
            this.url = url;
            this.data = data;
            this.UploadFile = true;
            this.UploadFileKey = uploadFileKey;
            this.UploadFilePath = uploadFilePath;
            this.UploadFileType = uploadFileType;
        }
    }
}
