/*
 * Defines the delivery record. Delivery holds shipping, scheduling and cost fields, and each
 * setter stores its value and then raises OnPropertyChanged with the property's name. Its static
 * Load runs the base class's Load(Type, int) on a thread-pool thread, waits for it and casts the
 * result. InboundDelivery reuses every field and relabels the record through ObjectType and the
 * protected _type field. DeliveryService is a plain holder of a name and a vendor with no change
 * notification.
 */
using CylaNix.Models;
using CylaNix.Models.Objects;
using CylaNix.Modules.Vendor.Models;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    public class Delivery : Model
    {

        private int _order_id;
        private string _notes;
        private int _ship_via;
        /// <summary>
        /// Not nullable, so an unset ship date reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _ship_date;
        private int _ship_to_id;
        private string _ship_to_type;
        private int _ship_from_id;
        private string _ship_from_type;
        private string _expected_delivery_type;
        /// <summary>
        /// Nullable like expected_delivery_date_end and delivery_date, so null marks a date that
        /// has not been set; each of the three is stored on its own.
        /// </summary>
        private DateTime? _expected_delivery_date;
        private DateTime? _expected_delivery_date_end;
        private DateTime? _delivery_date;
        private decimal _cost;
        /// <summary>
        /// Protected so InboundDelivery's constructor can write it directly, which skips the change
        /// notification that the type setter raises.
        /// </summary>
        protected string _type;

        /// <summary>
        /// Holds a loaded Order object with no change notification; it is not kept in step with
        /// order_id, so setting one leaves the other as it was.
        /// </summary>
        public Order order { get; set; }
        
        public int order_id
        {
            get
            {
                return _order_id;
            }
            set
            {
                _order_id = value;
                OnPropertyChanged(nameof(order_id));
            }
        }

        public string notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
                OnPropertyChanged(nameof(notes));
            }
        }

        public int ship_via
        {
            get
            {
                return _ship_via;
            }
            set
            {
                _ship_via = value;
                OnPropertyChanged(nameof(ship_via));
            }
        }

        public DateTime ship_date
        {
            get
            {
                return _ship_date;
            }
            set
            {
                _ship_date = value;
                OnPropertyChanged(nameof(ship_date));
            }
        }

        public int ship_to_id
        {
            get
            {
                return _ship_to_id;
            }
            set
            {
                _ship_to_id = value;
                OnPropertyChanged(nameof(ship_to_id));
            }
        }

        public string ship_to_type
        {
            get
            {
                return _ship_to_type;
            }
            set
            {
                _ship_to_type = value;
                OnPropertyChanged(nameof(ship_to_type));
            }
        }

        public int ship_from_id
        {
            get
            {
                return _ship_from_id;
            }
            set
            {
                _ship_from_id = value;
                OnPropertyChanged(nameof(ship_from_id));
            }
        }

        public string ship_from_type
        {
            get
            {
                return _ship_from_type;
            }
            set
            {
                _ship_from_type = value;
                OnPropertyChanged(nameof(ship_from_type));
            }
        }

        public string expected_delivery_type
        {
            get
            {
                return _expected_delivery_type;
            }
            set
            {
                _expected_delivery_type = value;
                OnPropertyChanged(nameof(expected_delivery_type));
            }
        }

        public DateTime? expected_delivery_date
        {
            get
            {
                return _expected_delivery_date;
            }
            set
            {
                _expected_delivery_date = value;
                OnPropertyChanged(nameof(expected_delivery_date));
            }
        }

        public DateTime? expected_delivery_date_end
        {
            get
            {
                return _expected_delivery_date_end;
            }
            set
            {
                _expected_delivery_date_end = value;
                OnPropertyChanged(nameof(expected_delivery_date_end));
            }
        }

        public DateTime? delivery_date
        {
            get
            {
                return _delivery_date;
            }
            set
            {
                _delivery_date = value;
                OnPropertyChanged(nameof(delivery_date));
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

        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPropertyChanged(nameof(type));
            }
        }

        /// <summary>
        /// base() runs first and then ObjectType becomes "delivery"; a subclass constructor that
        /// assigns ObjectType afterwards overwrites it.
        /// </summary>
        public Delivery():base()
        {
            ObjectType = "delivery";
        }

        /// <summary>
        /// Blocks the calling thread until the awaited base Load finishes, then casts to Delivery.
        /// A null result comes back as null, an object of an unrelated type throws
        /// InvalidCastException, and a failure inside the task surfaces from Result as an
        /// AggregateException.
        /// </summary>
        public static Delivery Load( int id )
        {
            return (Delivery) Task.Run(async() => {
                return await Load(typeof(Delivery), id);
            }).Result;
        }

    }

    /// <summary>
    /// Not derived from Model, and its setters raise no change notification, so views bound to it
    /// do not see later edits; vendor and vendor_id are set independently.
    /// </summary>
    class DeliveryService
    {

        private string _name;
        private int _vendor_id;

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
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
            }
        }

        public Vendor.Models.Vendor vendor { get; set; }
            
    }

    class InboundDelivery : Delivery
    {

        /// <summary>
        /// Order matters: Delivery's constructor first sets ObjectType to "delivery" and this body
        /// then replaces it, so a new InboundDelivery ends with ObjectType "inbound_delivery" and
        /// type "inbound".
        /// </summary>
        public InboundDelivery() : base()
        {
            ObjectType = "inbound_delivery";

            // Written through the field, so no property-changed notification is raised during
            // construction.
            _type = "inbound";
        }

        /// <summary>
        /// Hides Delivery.Load with the same blocking pattern, but asks the base loader for the
        /// InboundDelivery type; calling Delivery.Load instead would request the Delivery type.
        /// </summary>
        public static InboundDelivery Load(int id)
        {
            return (InboundDelivery)Task.Run(async () => {
                return await Load(typeof(InboundDelivery), id);
            }).Result;
        }

    }

}
