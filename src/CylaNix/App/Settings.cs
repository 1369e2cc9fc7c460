using System;

using Newtonsoft.Json.Linq;

using Xamarin.Forms;

using CylaNix.Network;

namespace CylaNix.App
{
    /// <summary>
    /// Settings kept on the device between launches. Colours are hex strings; URL is a bare host
    /// with no scheme.
    /// </summary>
    public static class Settings
    {
        public static string URL
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("URL", ""); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("URL", value); }
        }

        /// <summary>
        /// Sent as the Bearer token; empty when nobody is logged in.
        /// </summary>
        public static string UserToken
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("UserToken", ""); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("UserToken", value); }
        }

        public static bool RememberMe
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("RememberMe", false); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("RememberMe", value); }
        }

        public static string PrimaryColor
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("PrimaryColor", "#189DFF"); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("PrimaryColor", value); }
        }

        public static string SecondaryColor
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("SecondaryColor", "#6C757D"); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("SecondaryColor", value); }
        }

        public static string BackgroundColor
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("BackgroundColor", "#FFFFFF"); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("BackgroundColor", value); }
        }

        /// <summary>
        /// URL of the logo image.
        /// </summary>
        public static string Logo
        {
            get { return Plugin.Settings.CrossSettings.Current.GetValueOrDefault("Logo", ""); }
            set { Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("Logo", value); }
        }

        /// <summary>
        /// Blocks while the app config is fetched, so it runs on a worker thread. Each part of the
        /// config goes to the service that keeps it; SettingsLoaded is then raised on the main
        /// thread. On an error nothing is loaded (a 401 signs the user out).
        /// </summary>
        public static void GetAppConfig()
        {
            string Result = "";

            using (Network.GetRequest r = new Network.GetRequest("/api/v2/settings/app-config"))
            {
                r.DataReceived += (object s, WebRequestResponce d) =>
                {
                    Result = d.Data;
                };

                r.SendRequest();
            }

            if (string.IsNullOrEmpty(Result))
                return;

            JObject config = JObject.Parse(Result);

            // Modules come first: enabling one registers its provider before the providers boot.
            Runtime.Modules.Update(config["modules"]);
            Runtime.Modules.UpdateSettings(config["settings"]);
            Runtime.Objects.Update(config["objects"]);
            Runtime.Milestones.Update(config["milestones"]);
            Runtime.Statuses.Update(config["statuses"]);
            Runtime.Users.Update(config["users"]);
            Runtime.Fields.UpdateFields(config["fields"]);
            Runtime.Forms.Update(config["forms"]);
            Runtime.Layouts.Update(config["layouts"]);
            Runtime.Columns.Update(config["column_groups"]);
            Runtime.Columns.UpdateDefaultColumns(config["default_columns"]);
            Runtime.CurrentUser = config["user"].ToObject<Models.User>();

            Device.BeginInvokeOnMainThread(() => Runtime.OnSettingsLoaded());
        }
    }
}
