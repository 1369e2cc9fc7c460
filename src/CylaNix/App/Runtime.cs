using System;

using Xamarin.Forms;

using CylaNix.Interfaces;

namespace CylaNix.App
{
    /// <summary>
    /// The app's services in one place, plus the startup events. A platform head hands in
    /// credentialsService and locationManager before the app starts.
    /// </summary>
    public static class Runtime
    {
        /// <summary>
        /// Raised once the server config has been loaded into the services below.
        /// </summary>
        public static event EventHandler SettingsLoaded;

        /// <summary>
        /// Raised once every provider has booted; the menu and the first page are built on it.
        /// </summary>
        public static event EventHandler StartupComplete;

        public static CylaNix.Services.CRMObjects Objects { get; } = new CylaNix.Services.CRMObjects();
        public static CylaNix.Services.Fields Fields { get; } = new CylaNix.Services.Fields();
        public static CylaNix.Services.Widgets Widgets { get; } = new CylaNix.Services.Widgets();
        public static CylaNix.Services.Navigation Navigation { get; } = new CylaNix.Services.Navigation();

        public static Users Users { get; } = new Users();
        public static Statuses Statuses { get; } = new Statuses();
        public static Milestones Milestones { get; } = new Milestones();
        public static Modules Modules { get; } = new Modules();

        public static Branding Branding { get; } = new Branding();
        public static Auth Auth { get; } = new Auth();
        public static Forms Forms { get; } = new Forms();
        public static Layouts Layouts { get; } = new Layouts();
        public static Columns Columns { get; } = new Columns();

        /// <summary>
        /// The signed-in user, filled by the login, the token check and the app config.
        /// </summary>
        public static Models.User CurrentUser { get; set; }

        /// <summary>
        /// Goes into the User-Agent of every request.
        /// </summary>
        public static string Platform
        {
            get { return Device.RuntimePlatform; }
        }

        public static ICredentialsService credentialsService { get; set; }
        public static ILocationManager locationManager { get; set; }

        public static void OnSettingsLoaded()
        {
            SettingsLoaded?.Invoke(null, new EventArgs());
        }

        public static void OnStartupComplete()
        {
            StartupComplete?.Invoke(null, new EventArgs());
        }
    }
}
