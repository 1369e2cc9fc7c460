/*
 * Shows a client's primary address on a street map. The constructor joins the address parts into
 * one string, opens the map on a fixed starting area with a 50-mile radius, and starts geocoding
 * without waiting. When the address resolves, doGeoCode zooms to the first match at a 0.1-mile
 * radius and drops a pin labelled with the client's name. Tapping the pin hands the address to the
 * platform's maps app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using CylaNix.Modules.Client.Models;

namespace CylaNix.Modules.Client.Pages
{
    public class Map : ContentPage
    {
        Geocoder geoCoder;
        Xamarin.Forms.Maps.Map clientLocation;
        string Address;

        public Map(Models.Client client)
        {
            Title = client.first_name + " " + client.last_name;
            // Joins the parts as "street, city, state zip". A null part becomes empty, which
            // leaves stray commas or spaces, and the country is left out.
            Address = client.primary_address_street + ", " + client.primary_address_city + ", " + client.primary_address_state + " " + client.primary_address_zip;

            // This starting view holds until geocoding succeeds.
            clientLocation = new Xamarin.Forms.Maps.Map(MapSpan.FromCenterAndRadius(
                new Position(37.5026855,-104.5402231), Distance.FromMiles(50)))
            {
                MapType = MapType.Street,
                IsShowingUser = true,
                HeightRequest = 960,
                WidthRequest = 960,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Not awaited, so the page shows at once and the map moves and gets its pin later.
            // A geocoding failure leaves the map as it starts.
            doGeoCode();

            Content = clientLocation;

            NavigationPage.SetHasNavigationBar(this, true);
        }

        /// <summary>
        /// async void, so the constructor cannot await it; its only result is the change it makes
        /// to the map.
        /// </summary>
        async void doGeoCode()
        {
            this.geoCoder = new Geocoder();

            List<Position> approximateLocations;
            try
            {
                approximateLocations = (await geoCoder.GetPositionsForAddressAsync(Address)).ToList();
            }
            catch (Exception)
            {
                // Offline, or the map service failed: as with no match.
                return;
            }

            // With no match the map keeps its starting view and gets no pin.
            if(approximateLocations.Any())
            {
                // Only the first position is used; any others are dropped.
                Position mapPos = approximateLocations.First();

                clientLocation.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, Distance.FromMiles(0.1)));

                Pin clientPin = new Pin()
                {
                    Label = Title,
                    Position = mapPos,
                    Address = Address,
                    Type = PinType.Place
                };

                clientPin.Clicked += (sender, e) =>
                {
                    // The pin's Address holds the joined address text set above, not a link.
                    var url = ((Pin)sender).Address;
                    // Each platform gets its own maps URI scheme; on any other platform a tap does
                    // nothing.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // WebUtility.UrlEncode turns spaces into "+", while the UWP case below
                            // uses Uri.EscapeDataString, which turns them into "%20".
                            Device.OpenUri(
                                new Uri(string.Format("http://maps.apple.com/?q={0}",
                                    System.Net.WebUtility.UrlEncode(url))));
                            break;
                        case Device.Android:
                            Device.OpenUri(new Uri(string.Format("geo:0,0?q={0}",
                                System.Net.WebUtility.UrlEncode(url))));
                            break;
                        case Device.UWP:
                            Device.OpenUri(new Uri(string.Format("bingmaps:?where={0}",
                                Uri.EscapeDataString(url))));
                            break;
                    }
                };

                clientLocation.Pins.Add(clientPin);
            }
        }
    }
}
