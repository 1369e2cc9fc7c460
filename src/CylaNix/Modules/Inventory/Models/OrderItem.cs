/*
 * Carries one order line: the item and order ids with their loaded objects, price, quantity,
 * backorder, discount, totals and per-line charges. It is a plain class, not a Model, so its
 * properties raise no change notification.
 */
using CylaNix.App.Network;
using CylaNix.Models.Objects;
using Newtonsoft.Json;

namespace CylaNix.Modules.Inventory.Models
{
    /// <summary>
    /// The inventory items associated with an order
    /// </summary>
    public class OrderItem
    {
        public int item_id { get; set; }
 
        public int order_id { get; set; }

        public decimal price { get; set; }

        public int quantity { get; set; }

        public int backorder { get; set; }

        public decimal discount { get; set; }

        /// <summary>
        /// total and charge_total are stored as given; nothing here computes them from price,
        /// quantity, discount or the charge parts.
        /// </summary>
        public decimal total { get; set; }

        public Order order { get; set; }

        public Item item { get; set; }

        public bool fullfilled { get; set; }

        public bool invoiced { get; set; }

        public string description { get; set; }

        public int parent_id { get; set; }

        public decimal dock_charge { get; set; }

        public decimal duty { get; set; }

        public decimal processing_fee { get; set; }

        public decimal charge_cost { get; set; }

        public decimal charge_weight { get; set; }

        public decimal charge_vol { get; set; }

        public decimal charge_total { get; set; }

        public decimal unit_cost { get; set; }

        public decimal list_price { get; set; }
    }
}
