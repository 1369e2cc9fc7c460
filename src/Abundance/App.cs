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
            // The reused CylaNix create pages (new referral, new review) build their forms from
            // CylaNix's field types, the review rating among them.
            new CylaNix.Providers.FieldServiceProvider().Boot();
            CylaNix.App.Runtime.Fields.RegisterFieldType("abundance_review_rating", "Abundance Review Rating",
                typeof(CylaNix.Modules.Abundance.Models.FieldTypes.AbundanceReviewRatingField));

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
