/*
 * Sets up a multipart POST sending the file at uploadFilePath plus fields parsed from the
 * query-string data; an empty path falls back to a form-encoded body of data.
 */
using System.Net;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class FileUploadRequest : WebRequest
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
