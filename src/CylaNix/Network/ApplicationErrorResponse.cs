/*
 * JSON error body shape; its message replaces the default error text.
 */
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    class ApplicationErrorResponse
    {
        public string message { get; set; }
    }
}
