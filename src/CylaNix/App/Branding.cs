using System;
using System.ComponentModel;

using Newtonsoft.Json.Linq;

using Xamarin.Forms;

using CylaNix.Network;

namespace CylaNix.App
{
    /// <summary>
    /// The server's colours and logo, as a binding source for the login, splash and menu pages.
    /// The values are kept in Settings, so the last branding shows before the server answers.
    /// </summary>
    public class Branding : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Color PrimaryColor
        {
            get { return Color.FromHex(Settings.PrimaryColor); }
        }

        public Color SecondaryColor
        {
            get { return Color.FromHex(Settings.SecondaryColor); }
        }

        public Color BackgroundColor
        {
            get { return Color.FromHex(Settings.BackgroundColor); }
        }

        public string LogoURL
        {
            get { return Settings.Logo; }
        }

        /// <summary>
        /// Blocks while the branding of Settings.URL is fetched, so it runs on a worker thread. On
        /// an error the stored branding stays.
        /// </summary>
        public void Update()
        {
            string Result = "";

            using (Network.GetRequest r = new Network.GetRequest("/api/v2/settings/branding"))
            {
                r.DataReceived += (object s, WebRequestResponce d) =>
                {
                    Result = d.Data;
                };

                r.SendRequest();
            }

            if (string.IsNullOrEmpty(Result))
                return;

            JObject branding = JObject.Parse(Result);

            Settings.PrimaryColor = (string)branding["primary_color"];
            Settings.SecondaryColor = (string)branding["secondary_color"];
            Settings.BackgroundColor = (string)branding["background_color"];
            Settings.Logo = (string)branding["logo_url"];

            OnPropertyChanged("PrimaryColor");
            OnPropertyChanged("SecondaryColor");
            OnPropertyChanged("BackgroundColor");
            OnPropertyChanged("LogoURL");
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
