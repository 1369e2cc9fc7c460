/*
 * A form widget whose constructor sets its object type to "sales_order".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class SalesOrderForm : ObjectFormWidget
    {
        public SalesOrderForm()
        {
            object_type = "sales_order";
        }
    }
}
