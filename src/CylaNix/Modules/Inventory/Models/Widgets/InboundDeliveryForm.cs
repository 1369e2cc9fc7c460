using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    /// <summary>
    /// Provides interface widget for Inbound Delivery Form
    /// </summary>
    class InboundDeliveryForm : ObjectFormWidget
    {
        /// <summary>
        /// A form widget fixed to the inbound_delivery object type.
        /// </summary>
        public InboundDeliveryForm()
            : base()
        {
            object_type = "inbound_delivery";
        }
    }
}
