/*
 * A form widget for the same "inventory_warehouse" object type as WarehouseActivity.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class WarehouseForm : ObjectFormWidget
    {
        public WarehouseForm() {
            object_type = "inventory_warehouse";
        }
    }
}
