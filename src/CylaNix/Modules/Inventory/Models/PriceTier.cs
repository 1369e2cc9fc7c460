/*
 * Plain tier record for one item, with a code, a level, a to_quantity limit and an int value.
 */
namespace CylaNix.Modules.Inventory.Models
{
    class PriceTier
    {
        public int id { get; set; }
        public int item_id { get; set; }
        public string code { get; set; }
        public string level { get; set; }
        public int to_quantity { get; set; }
        public int value { get; set; }
    }
}
