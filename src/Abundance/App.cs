using System;
using Xamarin.Forms;

namespace Abundance
{
    /// <summary>
    /// The customer app: a navigation page over the start page, which waits for the remote config.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            AppConfig.RestartApp += (sender, e) =>
            {
                Start();
            };
            Start();
        }

        /// <summary>
        /// The start page subscribes to the config events in its constructor, so it is built before
        /// the config is loaded.
        /// </summary>
        void Start()
        {
            MainPage = new NavigationPage(new Pages.MainPage());
            AppConfig.Load();
        }
    }
}
