/*
 * Create page for repurchase deals that reuses the deal create page and only swaps in its own view
 * model type.
 */
using Xamarin.Forms;
using CylaNix.Pages.Object;
using CylaNix.ViewModels.Object;
using CylaNix.Modules.Deal.ViewModels.REPurchase;
using CylaNix.Pages;

namespace CylaNix.Modules.Deal.Pages.REPurchase
{
    public class Create : Deal.Pages.Create
    {
        public Create(string object_type) : base(object_type)
        {
        }

        /// <summary>
        /// The deal list's Activator call, passing a string and an int, binds to this overload.
        /// </summary>
        public Create(string object_type,int client_id = 0) : base(object_type,client_id)
        {
        }

        protected override void SetupPage()
        {
            ViewModelType = typeof(CylaNix.Modules.Deal.ViewModels.REPurchase.Create);
        }
    }
}
