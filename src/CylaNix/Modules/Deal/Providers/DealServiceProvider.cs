using CylaNix.App;
using CylaNix.Models;

namespace CylaNix.Modules.Deal.Providers
{
    /// <summary>
    /// Deal module setup: adds the Deals menu entry, which opens the list of deal types.
    /// </summary>
    class DealServiceProvider : CylaNix.Interfaces.IServiceProvider
    {
        public void Boot()
        {
            Runtime.Navigation.AddToMain(new NavigationItem()
            {
                Label = "Deals",
                Icon = FontAwesome.DollarSign,
                Capability = "view-deals",
                Target = new CylaNix.Modules.Deal.Pages.DealList()
            });
        }

        public void Register()
        {
        }
    }
}
