using CylaNix.Modules.Client.Models;
using CylaNix.Modules.Vendor.Models;
using System;

namespace CylaNix.Modules.Inventory.Models
{
    /// <summary>
    /// Links an item to a code, optionally for a client or vendor; a zero id means the value was
    /// not set.
    /// </summary>
    public class ItemCode
    {
        public int id { get; set; }
        public int item_id { get; set; }
        public string code { get; set; }
        public string description { get; set; }
        /// <summary>
        /// The @ prefix is needed because default is a C# keyword.
        /// </summary>
        public Boolean @default { get; set; }
        public int client_id { get; set; }
        public int vendor_id { get; set; }

        /// <summary>
        /// Item associted with code
        /// </summary>
        public Item item { get; set; }

        /// <summary>
        /// Vendor associted with code
        /// </summary>
        public CylaNix.Modules.Vendor.Models.Vendor vendor { get; set; }

        /// <summary>
        /// Client associted with code
        /// </summary>
        public CylaNix.Modules.Client.Models.Client client { get; set; }
    }
}
