/*
 * Shows every location as a pin on a map. The constructor binds the page to a Locations view
 * model, colours the navigation bar, and shows a busy indicator. It then starts the permission
 * flow and the data load side by side. Two view model events drive the rest of the page.
 * LocationAcquired centres the map on the user's position. FinishedLoading adds one pin per
 * location, where tapping a pin pushes a LocationInfo page, and then replaces the busy indicator
 * with the map. Both handlers wrap their work in Device.BeginInvokeOnMainThread, so the UI changes
 * run on the main thread whichever thread raised the event.
 */
using System;
using Abundance.Models;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Abundance.Pages.Locations
{
    public class Locations : ContentPage
    {
        Module Module;
        private ViewModels.Locations ViewModel;
        /// <summary>
        /// The map is created up front but only placed on screen once loading finishes, so
        /// LocationAcquired can move it before it is visible.
        /// </summary>
        private Map Map;

        public Locations(Module module)
        {
            Module = module;

            Map = new Map
            {
                HeightRequest = 100,
                WidthRequest = 960,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            ViewModel = new ViewModels.Locations();

            this.BindingContext = ViewModel;
            // The page title and busy state follow the view model's Title and IsLoading
            // properties.
            this.SetBinding(Page.TitleProperty, "Title");
            this.SetBinding(Page.IsBusyProperty, "IsLoading");

            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex(Module.color);
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.FromHex(Module.textColor);
            // The navigation bar and page background share the module's colours, so the busy
            // indicator blends into the page while loading.
            this.BackgroundColor = Color.FromHex(Module.color);

            var Layout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
                    {
                        BackgroundColor = Color.FromHex(Module.color),
                        TextColor = Color.FromHex(Module.textColor),
                        AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.SingleCircle,
                        Title = "Loading Locations...",
                        TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Bottom
                    }
                }
            };

            this.Content = Layout;

            ViewModel.LocationAcquired += ViewModel_LocationAcquired;
            ViewModel.FinishedLoading += ViewModel_FinishedLoading;
            // Runs without being awaited (async void), so the constructor keeps going while the
            // permission prompt is showing; it may call RequestLocation at once, so ViewModel and
            // its handlers are set up before it.
            RequestLocationAccess();
            // Loading starts right away and does not wait for the permission flow, so the pins
            // don't depend on the user granting location access.
            ViewModel.Load();
        }

        void ViewModel_LocationAcquired(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Frames a region with a 10 mile radius around the position the view model
                // acquired.
                Map.MoveToRegion(MapSpan.FromCenterAndRadius(ViewModel.CurrentPosition, Distance.FromMiles(10)));
            });
        }

        /// <summary>
        /// If permission is already granted, the location is requested at once. Otherwise an
        /// optional rationale alert is shown, permission is requested, and the returned status
        /// decides the next step: granted requests the location, while any other status except
        /// Unknown shows a denial alert.
        /// </summary>
        private async void RequestLocationAccess()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);

            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Location))
                {
                    await DisplayAlert("Need Location", "Need your location.", "OK");
                }

                //Best practice to always check that the key exists
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                // If the result has no Location entry, status keeps its earlier non-granted value.
                if (results.ContainsKey(Plugin.Permissions.Abstractions.Permission.Location))
                    status = results[Plugin.Permissions.Abstractions.Permission.Location];

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    ViewModel.RequestLocation();
                }
                else if (status != Plugin.Permissions.Abstractions.PermissionStatus.Unknown)
                {
                    // An Unknown status falls through with no alert and no location request.
                    await DisplayAlert("Location Denied", "Can not continue, try again.", "OK");
                }

            }
            else
            {
                ViewModel.RequestLocation();
            }
        }

        void ViewModel_FinishedLoading(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                // The user's own position dot is shown only if permission is granted at the moment
                // loading finishes, which may be after the prompt was answered.
                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location) == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    Map.IsShowingUser = true;
                }

                // The foreach variable is fresh on each pass, so each pin's click handler captures
                // its own location.
                foreach (var Location in ViewModel.LocationsList)
                {
                    Pin pin = new Pin()
                    {
                        Address = Location.primary_address_street,
                        Label = Location.name,
                        Position = new Position(Location.latitude, Location.longitude),
                        Type = PinType.Place
                    };

                    pin.Clicked += async (s, ex) =>
                    {                        
                        // Passing false pushes the detail page without a transition animation.
                        await Navigation.PushAsync(new LocationInfo(Module, Location), false);
                    };

                    Map.Pins.Add(pin);
                }

                var Layout = new StackLayout
                {
                    Spacing = 0
                };
                Layout.Children.Add(Map);
                // Replaces the busy indicator with a stack holding only the map.
                this.Content = Layout;
            });

        }
    }
}
