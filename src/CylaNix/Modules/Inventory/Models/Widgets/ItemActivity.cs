/*
 * Activity widget bound to the "inventory_item" object type; the base constructor runs first.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class ItemActivity : ObjectActivityWidget
    {
        public ItemActivity()
            : base()
        {
            this.object_type = "inventory_item";
        }
    }
}
