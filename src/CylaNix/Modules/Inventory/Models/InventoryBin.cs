using System;
using System.Threading.Tasks;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Inventory bin
    /// </summary>
    public class InventoryBin : Model
    {
        /// <summary>
        /// Every setter below raises OnPropertyChanged with the property's own name, so bound views
        /// refresh when the value changes.
        /// </summary>
        private string _name;
        private string _description;
        private int _shelf_id;

        /// <summary>
        /// name
        /// </summary>
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("name");
            }
        }

        /// <summary>
        /// description
        /// </summary>
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("description");
            }
        }

        /// <summary>
        /// shelf_id
        /// </summary>
        public int shelf_id
        {
            get
            {
                return _shelf_id;
            }
            // The shelf_id setter raises a change notification, but assigning the shelf object
            // does not update shelf_id.
            set
            {
                _shelf_id = value;
                OnPropertyChanged("shelf_id");
            }
        }

        /// <summary>
        /// Inventory item for bin
        /// </summary>
        public Item item { get; set; }

        /// <summary>
        /// Shelf for bin
        /// </summary>
        public InventoryShelf shelf { get; set; }

        /// <summary>
        /// Warehouse for bin
        /// </summary>
        public InventoryWarehouse warehouse { get; set; }

        /// <summary>
        /// Inventory bin
        /// </summary>
        public InventoryBin() { ObjectType = "inventory_bin"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static InventoryBin Load(int id)
        {
            // Load blocks the caller until the server call completes and casts the result, so a
            // wrong object type throws InvalidCastException.
            return (InventoryBin)Task.Run(async () =>
            {
                return await Model.Load(typeof(InventoryBin), id);
            }).Result;
        }
    }
}
