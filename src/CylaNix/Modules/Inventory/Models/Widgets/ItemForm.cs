using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    /// <summary>
    /// Provides interface widget for Item Form
    /// </summary>
    class ItemForm : ObjectFormWidget
    {
        /// <summary>
        /// A form widget for the inventory_item object type.
        /// </summary>
        public ItemForm()
            : base()
        {
            object_type = "inventory_item";
        }
    }
}
