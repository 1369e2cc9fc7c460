/*
 * Contract for starting or stopping location updates, or requesting one, reported through
 * LocationUpdated.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Interfaces
{
    public interface ILocationManager
    {
        event EventHandler<CylaNix.App.LocationUpdatedEventArgs> LocationUpdated;

        void StartLocationUpdates();
        void StopLocationUpdates();
        void RequestLocation();
    }
}
