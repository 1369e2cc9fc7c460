using CylaNix.Models.Objects;
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models
{
    /// <summary>
    /// Inventory Pick Ticket
    /// </summary>
    public class InventoryPicking : Model
    {
        public InventoryPicking()
        {
            ObjectType = "inventory_picking";
        }

        /// <summary>
        /// The order the pick ticket belongs to.
        /// </summary>
        private int _order_id;

        /// <summary>
        /// pick_at stays DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime _pick_at;

        /// <summary>
        /// Order Id
        /// </summary>
        public int order_id
        {
            get
            {
                return _order_id;
            }
            set
            {
                _order_id = value;
                OnPropertyChanged("order_id");
            }
        }

        /// <summary>
        /// Pick at
        /// </summary>
        public DateTime pick_at
        {
            get
            {
                return _pick_at;
            }
            set
            {
                _pick_at = value;
                OnPropertyChanged("pick_at");
            }
        }

        /// <summary>
        /// Order for pick
        /// </summary>
        public Order order { get; set; }
    }
}
