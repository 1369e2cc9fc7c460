/*
 * Event data handing the open response stream to StreamReady subscribers.
 */
using System;
using System.IO;

namespace CylaNix.Network
{
    public class HTTPResponseStream : EventArgs
    {
        public Stream Stream;
    }
}
