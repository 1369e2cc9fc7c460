/*
 * Carries an error code and message to HTTPError subscribers; the code is 0 when no HTTP status
 * applies.
 */
using System;
using System.Runtime.ExceptionServices;

using Newtonsoft.Json;

namespace CylaNix.Network
{
    public class HTTPErrorEventArgs : EventArgs
    {
        private int _code;
        private string _message;

        public int Code { get { return _code; } set { _code = value; } }
        public string Message { get { return _message; } set { _message = value; } }
    }
}
