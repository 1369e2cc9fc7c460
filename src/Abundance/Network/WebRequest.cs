/*
 * Sets the host, the app version header and the user agent on each request just before the base
 * class sends it, so GET and POST requests share these values.
 */
using Xamarin.Forms;
using Abundance;
using Abundance.Network;
using System.Net.Http;
using System.Net;

namespace Abundance.Network
{
    public class WebRequest : CylaNix.Network.WebRequest
    {
        public override void SendRequest()
        {
            this.Host = AppConfig.URL;
            this.AppVersion = "1.1.3";
            this._appVersionHeader = "X-ABUNDANCE-APP-VERSION";
            
            // For example, on an Android phone this gives "AbundanceApp/1.1.3 (Android/Phone)".
            this.UserAgent = "AbundanceApp/" + this.AppVersion + " (" + Device.RuntimePlatform + "/" + Device.Idiom + ")";

            base.SendRequest();
        }
        
    }
}
