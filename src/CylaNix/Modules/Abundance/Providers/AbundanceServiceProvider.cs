using CylaNix.App;
using System;

namespace CylaNix.Modules.Abundance.Providers
{
    /// <summary>
    /// Registers the review rating field type under its key. The key must stay the same, as stored
    /// fields refer to it.
    /// </summary>
    public class AbundanceServiceProvider : Interfaces.IServiceProvider
    {
        public AbundanceServiceProvider()
        {
        }

        public void Boot()
        {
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
