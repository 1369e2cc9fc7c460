/*
 * List widget whose only setting is object_type "sales_order"; the listing itself comes from
 * ObjectListWidget.
 */
using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class ClientSalesOrders : ObjectListWidget
    {
        public ClientSalesOrders()
        {
            this.object_type = "sales_order";
        }
    }
}
