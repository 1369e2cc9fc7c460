/*
 * An activity widget whose constructor sets its object type to "inventory_warehouse".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class WarehouseActivity : ObjectActivityWidget
    {
        public WarehouseActivity() {
            object_type = "inventory_warehouse";
        }
    }
}
