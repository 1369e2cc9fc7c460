using CylaNix.App;
using CylaNix.Models;
using System;

namespace CylaNix.Modules.Abundance.Providers
{
    /// <summary>
    /// Adds the loyalty dashboard to the menu and registers the review rating field type under its
    /// key. The key must stay the same, as stored fields refer to it.
    /// </summary>
    public class AbundanceServiceProvider : Interfaces.IServiceProvider
    {
        public AbundanceServiceProvider()
        {
        }

        public void Boot()
        {
            Runtime.Navigation.AddToMain(new NavigationItem()
            {
                Label = "Abundance",
                Icon = FontAwesome.Gift,
                Capability = "view-abundance-deals",
                Target = new Pages.Dashboard()
            });

            Runtime.Fields.RegisterFieldType(
                "abundance_review_rating",
                "Abundance Review Rating",
                typeof(Models.FieldTypes.AbundanceReviewRatingField));
        }

        public void Register()
        {
        }
    }
}
