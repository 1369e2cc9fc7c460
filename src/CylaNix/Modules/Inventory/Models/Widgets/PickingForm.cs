/*
 * A form widget whose constructor sets its object type to "inventory_picking".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class PickingForm : ObjectFormWidget
    {
        public PickingForm() {
            object_type = "inventory_picking";
        }
    }
}
