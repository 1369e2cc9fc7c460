
/*
 * Configures a POST request for a path with any data object; asBody, false by default, is handed
 * to the base request.
 */
using CylaNix.Network;
using Xamarin.Forms;

namespace Abundance.Network
{
    public class PostRequest : WebRequest
    {
        public PostRequest(string url, object data, bool asBody = false)
        {
            this.url = url;
            this.data = data;
            this.method = "POST";

            this.asBody = asBody;
            
        }

    }
}
