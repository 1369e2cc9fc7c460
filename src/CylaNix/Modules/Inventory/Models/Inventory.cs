/*
 * Defines an inventory record that links an item, vendor, lot and bin by id and carries quantity,
 * available count and cost. Each setter stores its value and raises OnPropertyChanged with the
 * property name, and the static Load fetches a record through the base loader synchronously.
 */
using CylaNix.Models;
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;
using CylaNix.Modules.Vendor.Models;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    public class Inventory : Model
    {

        private int _item_id;
        private int _vendor_id;
        private int _lot_id;
        private int _bin_id;
        private int _quantity;
        private int _available;
        private decimal _cost;

        /// <summary>
        /// Loaded objects kept beside the matching id fields; they raise no notification and are
        /// not synchronised with item_id, vendor_id, lot_id or bin_id. InventoryListItem reads
        /// lot.name and bin.title through these.
        /// </summary>
        public Item item { get; set; }
        public Vendor.Models.Vendor vendor { get; set; }
        public InventoryLot lot { get; set; }
        public InventoryBin bin { get; set; }

        public int item_id
        {
            get
            {
                return _item_id;
            }
            set
            {
                _item_id = value;
                OnPropertyChanged(nameof(item_id));
            }
        }

        public int vendor_id
        {
            get
            {
                return _vendor_id;
            }
            set
            {
                _vendor_id = value;
                OnPropertyChanged(nameof(vendor_id));
            }
        }

        public int lot_id
        {
            get
            {
                return _lot_id;
            }
            set
            {
                _lot_id = value;
                OnPropertyChanged(nameof(lot_id));
            }
        }

        public int bin_id
        {
            get
            {
                return _bin_id;
            }
            set
            {
                _bin_id = value;
                OnPropertyChanged(nameof(bin_id));
            }
        }

        public int quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(quantity));
            }
        }

        /// <summary>
        /// Stored apart from quantity; the setter accepts any int, and nothing here ties the two
        /// values together.
        /// </summary>
        public int available
        {
            get
            {
                return _available;
            }
            set
            {
                _available = value;
                OnPropertyChanged(nameof(available));
            }
        }

        public decimal cost
        {
            get
            {
                return _cost;
            }
            set
            {
                _cost = value;
                OnPropertyChanged(nameof(cost));
            }
        }

        public Inventory():base()
        {
            ObjectType = "inventory";
        }

        /// <summary>
        /// Waits on a thread-pool task that runs the base Load for the Inventory type and casts the
        /// result, blocking the caller until it returns; a null result stays null.
        /// </summary>
        public static Inventory Load(int id)
        {
            return (Inventory)Task.Run(async () => {
                return await Load(typeof(Inventory), id);
            }).Result;
        }

    }

}
