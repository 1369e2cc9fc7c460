// Stand-in for Xamarin.Forms.Maps: a map view for the console phone. It keeps its pins, region, user-location
// flag and map type, and shows one tappable label per pin (tapping raises the pin's Clicked). The geocoder is a
// map service that can't be had here: it finds no position and no address.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street }

    public enum PinType { Place }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }

        public double Meters { get; }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * 1609.344);
        }
    }

    public class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan { Center = center, Radius = radius };
        }
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Map : ContentView
    {
        readonly StackLayout pinLabels = new StackLayout();

        public Map()
        {
            Pins.CollectionChanged += (s, e) => ShowPins();
            Content = pinLabels;
        }

        // The region is not drawn: the map lists its pins.
        public Map(MapSpan region) : this()
        {
        }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public bool IsShowingUser { get; set; }
        public MapType MapType { get; set; }

        public void MoveToRegion(MapSpan region)
        {
        }

        void ShowPins()
        {
            pinLabels.Children.Clear();
            foreach (var pin in Pins)
            {
                var label = new Label { Text = pin.Label };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => pin.SendClicked();
                label.GestureRecognizers.Add(tap);
                pinLabels.Children.Add(label);
            }
        }
    }

    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            return Task.FromResult(Enumerable.Empty<Position>());
        }

        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            return Task.FromResult(Enumerable.Empty<string>());
        }
    }
}
