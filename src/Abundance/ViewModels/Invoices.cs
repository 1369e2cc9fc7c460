/*
 * Fetches the signed-in user's invoices with the user token and a show-paid flag, then replaces
 * InvoiceList's contents with the answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using GetRequest = Abundance.Network.GetRequest;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;

namespace Abundance.ViewModels
{
    /// <summary>
    /// View model for the signed-in user's invoices: unpaid ones only, or all of them when
    /// ShowPaid is set.
    /// </summary>
    public class Invoices : Base
    {
        public ObservableCollection<Invoice> InvoiceList = new ObservableCollection<Invoice>();

        /// <summary>
        /// Read when Load builds its query, so set it before calling Load; true sends show-paid=1
        /// and false sends 0.
        /// </summary>
        public bool ShowPaid { get; set; }

        public Invoices(Module module)
        {
            Title = module.name;
        }

        public async Task Load()
        {
            OnBeginLoading();

            // Stays empty when no data arrives, so the list is then cleared and left empty.
            List<Invoice> invoices = new List<Invoice>();

            await Task.Run(() =>
            {
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/invoices", "user-token=" + AppConfig.UserToken + "&show-paid=" + (ShowPaid ? "1" : "0")))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            invoices = JsonConvert.DeserializeObject<List<Invoice>>(e.Data);
                        }
                    };

                    webReq.SendRequest();
                }
            });

            // Clearing after the fetch keeps the previous invoices on screen until the new ones
            // are in.
            InvoiceList.Clear();
            foreach (Invoice invoice in invoices)
            {
                InvoiceList.Add(invoice);
            }

            OnFinishedLoading();
        }
    }
}
