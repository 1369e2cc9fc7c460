/*
 * A form widget whose constructor sets its object type to "purchase_order".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class PurchaseOrderForm : ObjectFormWidget
    {
        public PurchaseOrderForm()
        {
            object_type = "purchase_order";
        }
    }
}
