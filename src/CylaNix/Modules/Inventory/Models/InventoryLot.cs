/*
 * Describes an inventory lot: a named group of items, with a flag for whether it has been fully
 * received and the time it was received. It is a Model whose ObjectType is "inventory_lot", and
 * each scalar setter raises OnPropertyChanged with the property's name. The static Load fetches a
 * lot by id through the shared Model.Load and blocks until that call returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Inventory Lot
    /// </summary>
    public class InventoryLot : Model
    {
        private string _name;
        private string _description;
        private bool _received;
        /// <summary>
        /// Set to the local time when the object is constructed, so a new lot shows that moment
        /// even while received is false. The initializer bypasses the setter, so it raises no
        /// notification.
        /// </summary>
        private DateTime _received_at = DateTime.Now;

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
        /// Is this Lot full received?
        /// </summary>
        public bool received
        {
            get
            {
                return _received;
            }
            set
            {
                _received = value;
                OnPropertyChanged("received");
            }
        }

        public DateTime received_at
        {
            get
            {
                return _received_at;
            }
            set
            {
                _received_at = value;
                OnPropertyChanged("received_at");
            }
        }

        /// <summary>
        /// Inventory items for lot
        /// </summary>
        public List<Item> items { get; set; }

        /// <summary>
        /// Inventory Lot
        /// </summary>
        public InventoryLot() { ObjectType = "inventory_lot"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static InventoryLot Load(int id)
        {
            // Blocks the calling thread on .Result until Model.Load finishes. An exception thrown
            // inside the loader arrives here wrapped in an AggregateException.
            return (InventoryLot)Task.Run(async () =>
            {
                return await Model.Load(typeof(InventoryLot), id);
            }).Result;
        }
    }
}
