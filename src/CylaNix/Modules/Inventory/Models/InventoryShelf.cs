using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CylaNix.Models;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Inventory shelf
    /// </summary>
    public class InventoryShelf : Model
    {
        /// <summary>
        /// Property setters raise OnPropertyChanged with the property name.
        /// </summary>
        private string _name;
        private string _description;
        private int _warehouse_id;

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
        /// warehouse_id
        /// </summary>
        public int warehouse_id
        {
            get
            {
                return _warehouse_id;
            }
            set
            {
                _warehouse_id = value;
                OnPropertyChanged("warehouse_id");
            }
        }

        /// <summary>
        /// Warehouse for shelf
        /// </summary>
        public InventoryWarehouse warehouse { get; set; }

        /// <summary>
        /// The bins list is null until it is assigned; it is not created here.
        /// </summary>
        public List<InventoryBin> bins { get; set; }

        /// <summary>
        /// Inventory shelf
        /// </summary>
        public InventoryShelf() { ObjectType = "inventory_shelf"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static InventoryShelf Load(int id)
        {
            // Load blocks the calling thread until the server call returns, then casts the result
            // to InventoryShelf.
            return (InventoryShelf)Task.Run(async () =>
            {
                return await Model.Load(typeof(InventoryShelf), id);
            }).Result;
        }
    }
}
