/*
 * Plain record that links one UPC string, with its description, packaging and a default flag, to
 * an item by item_id.
 */
using System;

namespace CylaNix.Modules.Inventory.Models
{
    public class ItemUPC
    {
        public int id { get; set; }
        public int item_id { get; set; }
        public string upc { get; set; }
        public string description { get; set; }
        public string packaging { get; set; }
        public Boolean @default { get; set; }
    }
}
