using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models;
using CylaNix.Views;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Inventory.Models.Widgets
{
    /// <summary>
    /// The base widget for the children of an item, tied to inventory_item.
    /// </summary>
    class ItemChildren : ObjectChildrenWidget
    {
        public ItemChildren()
            : base()
        {
            object_type = "inventory_item";
        }
    }
}
