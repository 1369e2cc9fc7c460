/*
 * Plain brand record with an id, full and short names, and its items; no property raises change
 * notification.
 */
using System.Collections.Generic;

namespace CylaNix.Modules.Inventory.Models
{
    public class ItemBrand
    {
        public int id { get; set; }
        public string name { get; set; }
        public string short_name { get; set; }
        public List<Item> items { get; set; }
    }
}
