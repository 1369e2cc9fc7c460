/*
 * A form widget whose constructor sets its object type to "outbound_delivery".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    class OutboundDeliveryForm : ObjectFormWidget
    {
        public OutboundDeliveryForm()
        {
            object_type = "outbound_delivery";
        }
    }
}
