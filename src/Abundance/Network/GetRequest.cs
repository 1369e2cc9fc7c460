
/*
 * Configures a GET request: the arguments string, empty by default, is stored as data and not sent
 * as a body.
 */
using CylaNix.Network;
using Xamarin.Forms;

namespace Abundance.Network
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
