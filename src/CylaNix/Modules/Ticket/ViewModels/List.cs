/*
 * Configures the generic object list for tickets, sorted by most recently updated first, with
 * ListCell as the row view. Before each load, the filter list is rebuilt from three switches: mine
 * only, hide solved and client id. Changing a switch only raises PropertyChanged; the new filters
 * take effect at the next load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using Xamarin.Forms;
using CylaNix.ViewModels.Object;
using CylaNix.Models;
using CylaNix.Network;
using CylaNix.Modules.Ticket.Models;

namespace CylaNix.Modules.Ticket.ViewModels
{
    class List : CylaNix.ViewModels.Object.List
    {
        private bool hideSolved;
        private bool mineOnly;
        private int clientId;

        public bool HideSolved
        {
            get { return hideSolved; }
            set
            {
                hideSolved = value;
                OnPropertyChanged("HideSolved");
            }
        }

        public bool MineOnly
        {
            get { return mineOnly; }
            set
            {
                mineOnly = value;
                OnPropertyChanged("MineOnly");
            }
        }

        public int ClientId
        {
            get { return clientId; }
            set
            {
                clientId = value;
                OnPropertyChanged("ClientId");
            }
        }

        /// <summary>
        /// The base is always given "ticket" as its object type.
        /// </summary>
        public List(string objectType):base("ticket")
        {
            this.SortBy = "updated_at";
            this.SortOrder = "desc";

            this.BeginLoading += List_BeginLoading;
            this.listViewItem = typeof(Modules.Ticket.Views.ListCell);
        }

        void List_BeginLoading(object sender, EventArgs e)
        {
            // Cleared first so that switching an option off removes its filter instead of leaving
            // the earlier one in place.
            this.Filters.Clear();

            if (mineOnly)
            {
                // Restricts the list to tickets whose owner is the signed-in user's id.
                var f = new Filter
                {
                    property = "owner",
                    @operator = "equal",
                    value = new string[] { App.Runtime.CurrentUser.id.ToString() }
                };
                this.Filters.Add(f);
            }

            if (hideSolved)
            {
                // Build list of statuses
                var f = new Filter
                {
                    property = "status",
                    @operator = "equal"
                };

                // The last ticket status is taken as the solved one, and the filter lists every
                // other status id plus "0": statuses 1, 2 and 3 give the values 1, 2 and 0. Last
                // throws InvalidOperationException if there are no ticket statuses.
                CylaNix.Models.Status completedStatus = App.Runtime.Statuses.GetStatuses("ticket").Last();

                var statuses = App.Runtime.Statuses.GetStatuses("ticket").Where(x => x.id != completedStatus.id);

                List<string> values = new List<string>();

                foreach (var status in statuses)
                {
                    values.Add(status.id.ToString());
                }

                values.Add("0");
                
                f.value = values.ToArray();
                
                this.Filters.Add(f);
            }

            // A client id of 0 or less means no client filter is added.
            if(clientId > 0)
            {
                Filter f = new Filter
                {
                    property = "client_id",
                    @operator = "equal",
                    value = new string[] { ClientId.ToString() }
                };
                this.Filters.Add(f);
            }
        }
    }

}
