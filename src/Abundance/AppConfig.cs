using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abundance.Models;
using CylaNix.Network;
using Newtonsoft.Json;
using Plugin.Settings;

namespace Abundance
{
    /// <summary>
    /// The app's settings: the remote config (modules, branding, app settings) and the values kept
    /// on the phone through Plugin.Settings (server host, user token, install id, push token,
    /// loading colours).
    /// </summary>
    public static class AppConfig
    {
        const string UrlKey = "url";
        const string UserTokenKey = "user_token";
        const string InstallGuidKey = "install_guid";
        const string NotificationTokenKey = "notification_token";
        const string RegistrationOfferedKey = "registration_offered";
        const string LoadingBackgroundColorKey = "loading_background_color";
        const string LoadingTextColorKey = "loading_text_color";

        /// <summary>
        /// The business's own host, used until a setting names another.
        /// </summary>
        const string DefaultURL = "galsaren.apphost.example";

        public static event EventHandler ConfigLoaded;
        public static event EventHandler ErrorLoadingConfig;
        public static event EventHandler RestartApp;
        public static event EventHandler<int> UpdateNotificationCount;
        public static event EventHandler ReloadDeals;
        public static event EventHandler ReloadMessages;
        public static event EventHandler ReloadRewards;

        public static List<Module> Modules { get; private set; } = new List<Module>();
        public static SortedList<string, SortedList<string, string>> Branding { get; private set; } = new SortedList<string, SortedList<string, string>>();
        static SortedList<string, string> AppSettings = new SortedList<string, string>();

        public static User CurrentUser { get; } = new User();

        public static string URL
        {
            get { return CrossSettings.Current.GetValueOrDefault(UrlKey, DefaultURL); }
            set { CrossSettings.Current.AddOrUpdateValue(UrlKey, value); }
        }

        public static string UserToken
        {
            get { return CrossSettings.Current.GetValueOrDefault(UserTokenKey, ""); }
            set { CrossSettings.Current.AddOrUpdateValue(UserTokenKey, value); }
        }

        /// <summary>
        /// Made once per install and kept until the settings are cleared.
        /// </summary>
        public static string InstallGUID
        {
            get
            {
                string guid = CrossSettings.Current.GetValueOrDefault(InstallGuidKey, "");
                if (string.IsNullOrEmpty(guid))
                {
                    guid = Guid.NewGuid().ToString();
                    InstallGUID = guid;
                }
                return guid;
            }
            set { CrossSettings.Current.AddOrUpdateValue(InstallGuidKey, value); }
        }

        public static string NotificationToken
        {
            get { return CrossSettings.Current.GetValueOrDefault(NotificationTokenKey, ""); }
            set { CrossSettings.Current.AddOrUpdateValue(NotificationTokenKey, value); }
        }

        public static bool RegistrationOffered
        {
            get { return CrossSettings.Current.GetValueOrDefault(RegistrationOfferedKey, false); }
            set { CrossSettings.Current.AddOrUpdateValue(RegistrationOfferedKey, value); }
        }

        /// <summary>
        /// Kept from the last config, so the next start shows the loading screen in the business's
        /// colours before the config arrives.
        /// </summary>
        public static string LoadingBackgroundColor
        {
            get { return CrossSettings.Current.GetValueOrDefault(LoadingBackgroundColorKey, "#FFFFFF"); }
            set { CrossSettings.Current.AddOrUpdateValue(LoadingBackgroundColorKey, value); }
        }

        public static string LoadingTextColor
        {
            get { return CrossSettings.Current.GetValueOrDefault(LoadingTextColorKey, "#000000"); }
            set { CrossSettings.Current.AddOrUpdateValue(LoadingTextColorKey, value); }
        }

        /// <summary>
        /// The config's app setting "ask_for_registration" = "1" offers login or register on the
        /// first start.
        /// </summary>
        public static bool AskForRegistration
        {
            get { return AppSettings.ContainsKey("ask_for_registration") && AppSettings["ask_for_registration"] == "1"; }
        }

        /// <summary>
        /// The users module's "registration_message" setting.
        /// </summary>
        public static string RegistrationMessage
        {
            get { return Modules.Where(x => x.Slug == "users").First().settings["registration_message"]; }
        }

        public static bool IsUserRegistered()
        {
            return !string.IsNullOrEmpty(UserToken);
        }

        /// <summary>
        /// Fetches the config; the result is signalled by ConfigLoaded or ErrorLoadingConfig, which
        /// may fire off the UI thread.
        /// </summary>
        public static async void Load()
        {
            AppConfigResponse config = null;
            await Task.Run(() =>
            {
                using (Network.GetRequest request = new Network.GetRequest("/api/v2/mobile/abundance/config"))
                {
                    request.DataReceived += (object sender, WebRequestResponce e) =>
                    {
                        if (!string.IsNullOrEmpty(e.Data))
                        {
                            config = JsonConvert.DeserializeObject<AppConfigResponse>(e.Data);
                        }
                    };
                    request.SendRequest();
                }
            });

            if (config == null || config.modules == null)
            {
                ErrorLoadingConfig?.Invoke(null, new EventArgs());
                return;
            }

            Modules = config.modules;
            Branding = config.branding ?? new SortedList<string, SortedList<string, string>>();
            AppSettings = config.app_settings ?? new SortedList<string, string>();
            ConfigLoaded?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// The stored token is valid when the server returns the user it belongs to.
        /// </summary>
        public static async Task<bool> ValidateToken()
        {
            string uuid = null;
            string token = UserToken;
            await Task.Run(() =>
            {
                using (Network.PostRequest request = new Network.PostRequest("/api/v2/mobile/abundance/user", "token=" + token))
                {
                    request.DataReceived += (object sender, WebRequestResponce e) =>
                    {
                        if (!string.IsNullOrEmpty(e.Data))
                        {
                            uuid = JsonConvert.DeserializeObject<User>(e.Data).uuid;
                        }
                    };
                    request.SendRequest();
                }
            });
            return !string.IsNullOrEmpty(token) && uuid == token;
        }

        public static async Task RegisterNotificationToken()
        {
            string post = "user-token=" + UserToken;
            post += "&install-id=" + InstallGUID;
            post += "&notification-token=" + NotificationToken;
            await Task.Run(() =>
            {
                using (Network.PostRequest request = new Network.PostRequest("/api/v2/mobile/abundance/user/notification-token", post))
                {
                    request.SendRequest();
                }
            });
        }

        /// <summary>
        /// Removes every stored value: the host goes back to the default, the user is signed out,
        /// and the install id and push token are gone unless the caller puts them back.
        /// </summary>
        public static void ResetAppSettings()
        {
            CrossSettings.Current.Clear();
        }

        /// <summary>
        /// The running UI's config listeners are dropped; the app's handler builds a new start page
        /// and loads the config again.
        /// </summary>
        public static void OnRestartApp()
        {
            ConfigLoaded = null;
            ErrorLoadingConfig = null;
            RestartApp?.Invoke(null, new EventArgs());
        }

        public static void OnUpdateNotificationCount(int count)
        {
            UpdateNotificationCount?.Invoke(null, count);
        }
    }
}
