// Stand-in for the platform classes that a platform head hands to the app (CylaNix.App.Runtime.credentialsService,
// locationManager): the phone's credential store and its GPS.
using System;
using CylaNix.App;
using CylaNix.Interfaces;
using Plugin.Settings;

namespace Phone
{
    /// <summary>Keeps one sign-in pair in the phone's stored settings.</summary>
    public class PhoneCredentials : ICredentialsService
    {
        const string UserKey = "phone.credentials.username", PasswordKey = "phone.credentials.password";

        public string Username => CrossSettings.Current.GetValueOrDefault(UserKey, (string)null);

        public string Password => CrossSettings.Current.GetValueOrDefault(PasswordKey, (string)null);

        public void SaveCredentials(string username, string password)
        {
            CrossSettings.Current.AddOrUpdateValue(UserKey, username);
            CrossSettings.Current.AddOrUpdateValue(PasswordKey, password);
        }

        public void DeleteCredentials()
        {
            CrossSettings.Current.Remove(UserKey);
            CrossSettings.Current.Remove(PasswordKey);
        }

        public bool DoCredentialsExist() => CrossSettings.Current.Contains(UserKey);
    }

    /// <summary>
    /// The phone's GPS: reports each fix the phone is given (`location LAT LON`) on the UI thread; a request repeats the
    /// last fix, and before the first fix there is nothing to report.
    /// </summary>
    public class PhoneLocation : ILocationManager
    {
        readonly Handset phone;

        public event EventHandler<LocationUpdatedEventArgs> LocationUpdated;

        public PhoneLocation(Handset phone)
        {
            this.phone = phone;
            phone.Located += Report;
        }

        void Report(double lat, double lon) =>
            LocationUpdated?.Invoke(this, new LocationUpdatedEventArgs { Location = new Xamarin.Essentials.Location(lat, lon) });

        public void StartLocationUpdates() { }

        public void StopLocationUpdates() { }

        public void RequestLocation()
        {
            var fix = phone.LastFix;
            if (fix != null)
                phone.Post(() => Report(fix[0], fix[1]));
        }
    }
}
