using System;
using System.Linq;
using System.Collections.Generic;
using CylaNix.Models.Objects;
using CylaNix.Models;
using Xamarin.Forms;
using System.Threading.Tasks;
using CylaNix.Views;
using CylaNix.Modules.Client.Models;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Orders
    /// </summary>
    public class Order : Model
    {
        /// <summary>
        /// This field is protected so the subclasses can fix the type in their constructors without
        /// raising a notification.
        /// </summary>
        protected string _type;

        private string _notes;
        private int _client_id;
        private int _vendor_id;
        private decimal _discount;
        private decimal _shipping;
        /// <summary>
        /// item_total is stored, not computed from items, and its setter raises no notification.
        /// </summary>
        private decimal _item_total;
        private int _delivery_id;
        private int _ship_to_id;
        private string _ship_to_type;
        private int _ship_via;
        /// <summary>
        /// The nullable dates stay null until a date is known, so unset is not DateTime.MinValue.
        /// </summary>
        private DateTime? _ship_date;
        private int _ship_from_id;
        private string _ship_from_type;
        private string _expected_delivery_type;
        /// <summary>
        /// Whether expected_delivery_date_end applies depends on expected_delivery_type; the
        /// setters keep no order between the two dates.
        /// </summary>
        private DateTime? _expected_delivery_date;
        private DateTime? _expected_delivery_date_end;
        private DateTime? _delivery_date;

        /// <summary>
        /// Order type (sales or purchase)
        /// </summary>
        public string type
        {
            // The type is a plain string that is checked nowhere here; the subclasses use "sales"
            // or "purchase".
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPropertyChanged("type");
            }
        }

        /// <summary>
        /// Memo or notes for the order
        /// </summary>
        public string notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
                OnPropertyChanged("notes");
            }
        }

        /// <summary>
        /// Client Id for order
        /// </summary>
        public int client_id
        {
            get
            {
                return _client_id;
            }
            set
            {
                _client_id = value;
                OnPropertyChanged("client_id");
            }
        }

        /// <summary>
        /// Vendor Id for order
        /// </summary>

        public int vendor_id
        {
            get
            {
                return _vendor_id;
            }
            set
            {
                _vendor_id = value;
                OnPropertyChanged("vendor_id");
            }
        }
        /// <summary>
        /// Discount amount to be applied to the order
        /// </summary>
        public decimal discount
        {
            get
            {
                return _discount;
            }
            set
            {
                _discount = value;
                OnPropertyChanged("discount");
            }
        }

        /// <summary>
        /// The shipping cost for the order
        /// </summary>
        public decimal shipping
        {
            get
            {
                return _shipping;
            }
            set
            {
                _shipping = value;
                OnPropertyChanged("shipping");
            }
        }

        /// <summary>
        /// List of inventory items in cart
        /// </summary>
        public List<OrderItem> items { get; set; }

        /// <summary>
        /// The total value of the items in the cart
        /// </summary>
        public decimal item_total
        {
            get
            {
                return _item_total;
            }
            // Assigning item_total does not notify bound views.
            set
            {
                _item_total = value;
            }
        }

        /// <summary>
        /// The associated delivery object
        /// </summary>
        public Delivery delivery { get; set; }

        /// <summary>
        /// The delivery Id for the order
        /// </summary>
        public int delivery_id
        {
            // delivery_id and the delivery object are set independently of each other.
            get
            {
                return _delivery_id;
            }
            set
            {
                _delivery_id = value;
                OnPropertyChanged("delivery_id");
            }
        }

        /// <summary>
        /// Id of the entity (client, vendor, location, address) the order is being shipped to
        /// </summary>
        public int ship_to_id
        {
            get
            {
                return _ship_to_id;
            }
            // ship_to_id must be read together with ship_to_type, because the same id can name
            // different kinds of entity.
            set
            {
                _ship_to_id = value;
                OnPropertyChanged("ship_to_id");
            }
        }

        /// <summary>
        /// The type of the entity the order is being shipped to (client, vendor, location, address)
        /// </summary>
        public string ship_to_type
        {
            get
            {
                return _ship_to_type;
            }
            set
            {
                _ship_to_type = value;
                OnPropertyChanged("ship_to_type");
            }
        }

        /// <summary>
        /// The shipping company and/or method the order is being transported with 
        /// </summary>
        public int ship_via
        {
            // ship_via is a numeric id, not a carrier name.
            get
            {
                return _ship_via;
            }
            set
            {
                _ship_via = value;
                OnPropertyChanged("ship_via");
            }
        }

        /// <summary>
        /// The date when the order order was shipment to the customer
        /// </summary>
        public DateTime? ship_date

        {
            get
            {
                return _ship_date;
            }
            set
            {
                _ship_date = value;
                OnPropertyChanged("ship_date");
            }
        }

        /// <summary>
        /// Id of the entity (client, vendor, location, address) the order is being shipped from
        /// </summary>
        public int ship_from_id
        {
            // ship_from_id is read together with ship_from_type, in the same way as the ship-to
            // pair.
            get
            {
                return _ship_from_id;
            }
            set
            {
                _ship_from_id = value;
                OnPropertyChanged("ship_from_id");
            }
        }

        /// <summary>
        /// The type of the entity the order is being shipped from (client, vendor, location)
        /// </summary>
        public string ship_from_type
        {
            get
            {
                return _ship_from_type;
            }
            set
            {
                _ship_from_type = value;
                OnPropertyChanged("ship_from_type");
            }
        }

        /// <summary>
        /// The type of delivery (date, range)
        /// </summary>
        public string expected_delivery_type
        {
            get
            {
                return _expected_delivery_type;
            }
            set
            {
                _expected_delivery_type = value;
                OnPropertyChanged("expected_delivery_type");
            }
        }

        /// <summary>
        /// The deliver date from Shipping or Customer
        /// </summary>
        public DateTime? expected_delivery_date
        {
            get
            {
                return _expected_delivery_date;
            }
            set
            {
                _expected_delivery_date = value;
                OnPropertyChanged("expected_delivery_date");
            }
        }

        /// <summary>
        /// The end deliver date from Shipping or Customer
        /// </summary>
        public DateTime? expected_delivery_date_end
        {
            get
            {
                return _expected_delivery_date_end;
            }
            set
            {
                _expected_delivery_date_end = value;
                OnPropertyChanged("expected_delivery_date_end");
            }
        }

        /// <summary>
        /// The date the order was delivered
        /// </summary>
        public DateTime? delivery_date
        {
            get
            {
                return _delivery_date;
            }
            set
            {
                _delivery_date = value;
                OnPropertyChanged("delivery_date");
            }
        }

        /// <summary>
        /// Inventory pick ticket
        /// </summary>
        public InventoryPicking picking { get; set; }

        /// <summary>
        /// Client or customer
        /// </summary>
        public CylaNix.Modules.Client.Models.Client client { get; set; }

        /// <summary>
        /// Create a new object
        /// </summary>
        public Order() { ObjectType = "order"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static Order Load(int id)
        {
            // Load blocks the caller on the async loader, then casts the result to Order.
            return (Order)Task.Run(async () =>
            {
                return await Model.Load(typeof(Order), id);
            }).Result;
        }
    }
}
