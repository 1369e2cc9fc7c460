using System;

namespace CylaNix.App
{
    /// <summary>
    /// A position reported by the platform's location manager.
    /// </summary>
    public class LocationUpdatedEventArgs : EventArgs
    {
        public object Location { get; set; }
    }
}
