/*
 * Event data for DataReceived: response body text and status code name.
 */
using System;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class WebRequestResponce : EventArgs
    {
        public string Data { get; set; }
        public string StatusCode { get; set; }
    }  
}
