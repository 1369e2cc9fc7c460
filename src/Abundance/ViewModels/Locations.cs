/*
 * Loads the business's locations from the server on a worker thread and tracks the device's
 * position for the map. Load brackets the request with the base class's begin and finished loading
 * calls, then replaces LocationsList in one assignment. RequestLocation subscribes to the shared
 * location manager, and each reported fix updates CurrentPosition and raises LocationAcquired.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abundance.Network;
using GetRequest = Abundance.Network.GetRequest;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;
using Location = CylaNix.Modules.Abundance.Models.Location;

namespace Abundance.ViewModels
{
    /// <summary>
    /// View model for the map of the business's locations and the device's own position.
    /// </summary>
    public class Locations : Base
    {
        public event EventHandler LocationAcquired;

        public List<Location> LocationsList = new List<Location>();

        public Position CurrentPosition { get; private set; }

        public Locations()
        {
            Title = "Locations";
        }

        /// <summary>
        /// Not awaited by the page: FinishedLoading tells when LocationsList is filled.
        /// </summary>
        public async void Load()
        {
            OnBeginLoading();

            // Stays empty when the response carries no data, so an empty answer clears the
            // previous list instead of keeping it.
            List<Location> locations = new List<Location>();

            await Task.Run(() =>
            {
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/locations", ""))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            locations = JsonConvert.DeserializeObject<List<Location>>(e.Data);
                        }
                    };

                    webReq.SendRequest();
                }
            });

            LocationsList = locations;

            OnFinishedLoading();
        }

        /// <summary>
        /// Asks the phone's location manager for a fix; LocationAcquired is raised once it reports.
        /// </summary>
        public void RequestLocation()
        {
            // Removing the handler before adding it keeps repeated calls from stacking handlers,
            // which would raise LocationAcquired several times per fix.
            CylaNix.App.Runtime.locationManager.LocationUpdated -= LocationManager_LocationUpdated;
            CylaNix.App.Runtime.locationManager.LocationUpdated += LocationManager_LocationUpdated;
            CylaNix.App.Runtime.locationManager.RequestLocation();
        }

        void LocationManager_LocationUpdated(object sender, CylaNix.App.LocationUpdatedEventArgs e)
        {
            // The event args type Location as object, and this handler takes it to be a
            // Xamarin.Essentials Location.
            var location = (Xamarin.Essentials.Location)e.Location;
            CurrentPosition = new Position(location.Latitude, location.Longitude);
            LocationAcquired?.Invoke(this, new EventArgs());
        }
    }
}
