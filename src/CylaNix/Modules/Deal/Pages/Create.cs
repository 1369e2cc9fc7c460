/*
 * Opens the generic object create page for a deal type; when a client id is given, it also hands
 * that id to the deal create view model so the new deal is linked to that client.
 */
using System;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using Xamarin.Forms;

namespace CylaNix.Modules.Deal.Pages
{
    public class Create : CylaNix.Pages.Object.Create
    {

        protected int client_id;

        public Create(string object_type) : base(object_type)
        {
        }

        public Create(string object_type, int client_id = 0) : base(object_type)
        {
            this.client_id = client_id;
            (ViewModel as ViewModels.Create).ClientId = client_id;
        }
    }
}
