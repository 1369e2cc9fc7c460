/*
 * Lists re-purchase deals for one client, or with no client filter when the id is 0, by passing
 * the deal_re_purchase type and a label to the base list.
 */
using CylaNix.Modules.Deal.Models;
using CylaNix.Pages.Object;
using CylaNix.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Modules.Deal.Pages.REPurchase
{
    public class List : Pages.List
    {
        public List(int client_id = 0) : base("deal_re_purchase","re-purchase")
        {
            // The client id is stored before SetupUI and before the loading handler is hooked.
            this.client_id = client_id;
            SetupUI();
            ViewModel.BeginLoading += ViewModel_BeginLoading;
        }

    }
}
