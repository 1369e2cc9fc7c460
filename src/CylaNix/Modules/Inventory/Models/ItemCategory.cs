using System.Collections.Generic;

namespace CylaNix.Modules.Inventory.Models
{
    /// <summary>
    /// A plain data holder whose items list is null unless it is filled.
    /// </summary>
    public class ItemCategory
    {
        public int id { get; set; }
        public string name { get; set; }

        /// <summary>
        /// List of items in category
        /// </summary>
        public List<Item> items { get; set; }
    }
}
