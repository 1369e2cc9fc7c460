/*
 * A deal create view model fixed to the deal_re_purchase object type.
 */
using CylaNix.Models.Objects;
using CylaNix.ViewModels;
using CylaNix.ViewModels.Object;

namespace CylaNix.Modules.Deal.ViewModels.REPurchase
{
    internal class Create : ViewModels.Create
    {

        public Create(string objectType) : base("deal_re_purchase")
        {
        }

    }
}
