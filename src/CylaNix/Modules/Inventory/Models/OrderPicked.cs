/*
 * Records how much of an order line was picked from one inventory record, together with the bin
 * and lot involved.
 */
namespace CylaNix.Modules.Inventory.Models
{
    class OrderPicked
    {
        public int order_item_id { get; set; }

        public int inventory_id { get; set; }

        public int quantity { get; set; }

        public int delivered { get; set; }

        public InventoryBin bin { get; set; }

        public InventoryLot lot { get; set; }
    }
}
