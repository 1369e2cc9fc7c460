/*
 * Holds one inventory item's catalog data (names, codes, dimensions, pricing and reorder settings)
 * and its stock counts, as a Model whose ObjectType is "inventory_item". Each scalar property
 * keeps its value in a private field and raises OnPropertyChanged with its own name when set, so
 * bound views can refresh. The list and object properties are plain auto-properties that raise
 * nothing. Instances come either from the constructor or from the static Load, which passes the
 * type and id to Model.Load and waits for it.
 */
using CylaNix.Models.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Inventory items or SKUs
    /// </summary>
    public class Item : Model
    {
        /// <summary>
        /// Backing fields for the catalog properties below. Each is written only through its
        /// property setter, which also raises the change notification; writing a field directly
        /// would change the value without telling bindings.
        /// </summary>
        private string _name;
        private string _code;
        private string _upc;
        private string _description;
        /// <summary>
        /// weight is a whole-number int, unlike the double width, length and height, so it can't
        /// hold a fraction. Assigning a double needs an explicit cast that drops the fraction, so
        /// 2.7 becomes 2.
        /// </summary>
        private int _weight;
        private double _width;
        private double _length;
        private double _height;
        /// <summary>
        /// volume is stored on its own: no setter recomputes it from width × length × height.
        /// Setting width 2, length 3 and height 4 leaves volume unchanged until volume itself is
        /// set, to 24 if the caller works it out.
        /// </summary>
        private double _volume;
        /// <summary>
        /// brand_id and the brand object property are separate; setting brand_id neither loads nor
        /// replaces brand.
        /// </summary>
        private int _brand_id;
        /// <summary>
        /// The money amounts (price, msrp and last_cost) use decimal, which keeps exact base-10
        /// values such as 19.99 that a double can only approximate.
        /// </summary>
        private decimal _price;
        /// <summary>
        /// reorder_level and reorder_quantity are plain ints with no range check in their setters,
        /// so negative or zero values are stored as given.
        /// </summary>
        private int _reorder_level;
        private int _reorder_quantity;
        /// <summary>
        /// Boolean is the System alias of bool. It defaults to false, so a new item reads as not
        /// discontinued.
        /// </summary>
        private Boolean _discontinued;
        private decimal _msrp;
        private string _price_code;

        /// <summary>
        /// Stock counters. They are independent fields, and no setter derives one from another, so
        /// available_stock isn't recalculated when in_stock or reserved_stock changes.
        /// </summary>
        private int _in_stock;
        private int _available_stock;
        private int _reserved_stock;
        private int _backorder;
        /// <summary>
        /// DateTime defaults to DateTime.MinValue until it is set, so an item that has never been
        /// received reports that minimum date rather than null.
        /// </summary>
        private DateTime _last_received;
        private decimal _last_cost;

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
                // The string passed to OnPropertyChanged must match the property name exactly; a
                // different string would notify listeners of a different property.
                OnPropertyChanged("name");
            }
        }
        /// <summary>
        /// code
        /// </summary>
        public string code
        {
            get
            {
                return _code;
            }
            set
            {
                // code is a single string kept apart from the codes list; setting it neither adds
                // to nor changes codes.
                _code = value;
                OnPropertyChanged("code");
            }
        }

        /// <summary>
        /// Item codes
        /// </summary>
        public List<ItemCode> codes { get; set; }

        /// <summary>
        /// upc
        /// </summary>
        public string upc
        {
            get
            {
                return _upc;
            }
            set
            {
                // Likewise, upc is independent of the upcs list, and this class keeps no link
                // between the two.
                _upc = value;
                OnPropertyChanged("upc");
            }
        }

        /// <summary>
        /// Item UPCs
        /// </summary>
        public List<ItemUPC> upcs { get; set; }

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
        /// weight
        /// </summary>
        public int weight
        {
            get
            {
                return _weight;
            }
            set
            {
                _weight = value;
                OnPropertyChanged("weight");
            }
        }
        /// <summary>
        /// width
        /// </summary>
        public double width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                OnPropertyChanged("width");
            }
        }
        /// <summary>
        /// length
        /// </summary>
        public double length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
                OnPropertyChanged("length");
            }
        }
        /// <summary>
        /// height
        /// </summary>
        public double height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                OnPropertyChanged("height");
            }
        }
        /// <summary>
        /// volume
        /// </summary>
        public double volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
                OnPropertyChanged("volume");
            }
        }
        /// <summary>
        /// brand_id
        /// </summary>
        public int brand_id
        {
            get
            {
                return _brand_id;
            }
            set
            {
                _brand_id = value;
                OnPropertyChanged("brand_id");
            }
        }
        /// <summary>
        /// price
        /// </summary>
        public decimal price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
                OnPropertyChanged("price");
            }
        }
        /// <summary>
        /// reorder_level
        /// </summary>
        public int reorder_level
        {
            get
            {
                return _reorder_level;
            }
            set
            {
                _reorder_level = value;
                OnPropertyChanged("reorder_level");
            }
        }
        /// <summary>
        /// reorder_quantity
        /// </summary>
        public int reorder_quantity
        {
            get
            {
                return _reorder_quantity;
            }
            set
            {
                _reorder_quantity = value;
                OnPropertyChanged("reorder_quantity");
            }
        }
        /// <summary>
        /// discontinued
        /// </summary>
        public Boolean discontinued
        {
            get
            {
                return _discontinued;
            }
            set
            {
                _discontinued = value;
                OnPropertyChanged("discontinued");
            }
        }
        /// <summary>
        /// msrp
        /// </summary>
        public decimal msrp
        {
            get
            {
                return _msrp;
            }
            set
            {
                _msrp = value;
                OnPropertyChanged("msrp");
            }
        }
        /// <summary>
        /// price_code
        /// </summary>
        public string price_code
        {
            get
            {
                return _price_code;
            }
            set
            {
                _price_code = value;
                OnPropertyChanged("price_code");
            }
        }

        /// <summary>
        /// Read-only with no backing field; there is no setter, so a two-way binding can't write to
        /// it.
        /// </summary>
        public string packaging
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Inventory orders
        /// </summary>
        public List<Order> orders { get; set; }

        /// <summary>
        /// The category of the item
        /// </summary>
        public ItemCategory category { get; set; }

        /// <summary>
        /// Brand of the item
        /// </summary>
        public ItemBrand brand { get; set; }

        /// <summary>
        /// Alternate Inventory items
        /// </summary>
        public List<Item> alternates { get; set; }

        /// <summary>
        /// Inventory of item
        /// </summary>
        public List<Inventory> inventory { get; set; }

        /// <summary>
        /// Available Inventory of item
        /// </summary>
        public List<Inventory> available_inventory { get; set; }

        /// <summary>
        /// in_stock
        /// </summary>
        public int in_stock
        {
            get
            {
                return _in_stock;
            }
            set
            {
                _in_stock = value;
                // Setting in_stock raises only its own notification, so views showing
                // available_stock aren't told to refresh.
                OnPropertyChanged("in_stock");
            }
        }

        /// <summary>
        /// available_stock
        /// </summary>
        public int available_stock
        {
            get
            {
                return _available_stock;
            }
            set
            {
                _available_stock = value;
                OnPropertyChanged("available_stock");
            }
        }

        /// <summary>
        /// reserved_stock
        /// </summary>
        public int reserved_stock
        {
            get
            {
                return _reserved_stock;
            }
            set
            {
                _reserved_stock = value;
                OnPropertyChanged("reserved_stock");
            }
        }

        /// <summary>
        /// backorder
        /// </summary>
        public int backorder
        {
            get
            {
                return _backorder;
            }
            set
            {
                _backorder = value;
                OnPropertyChanged("backorder");
            }
        }

        /// <summary>
        /// Last Received
        /// </summary>
        public DateTime Last_received
        {
            get
            {
                return _last_received;
            }
            set
            {
                _last_received = value;
                // The notification name is "Last_received", matching this property's capitalised
                // name rather than the lowercase style of the others, so anything listening for
                // the change must use that exact spelling.
                OnPropertyChanged("Last_received");
            }
        }

        /// <summary>
        /// Last Cost
        /// </summary>
        public decimal last_cost
        {
            get
            {
                return _last_cost;
            }
            set
            {
                _last_cost = value;
                OnPropertyChanged("last_cost");
            }
        }

        /// <summary>
        /// Inventory item
        /// </summary>
        public Item() { ObjectType = "inventory_item"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static Item Load(int id)
        {
            // Load blocks until the loader returns, and the result is cast to Item.
            return (Item)Task.Run(async () =>
            {
                // Model.Load receives typeof(Item) and the id. If it yields an object that isn't
                // an Item, the cast outside throws InvalidCastException, while a null result
                // passes through as null.
                return await Model.Load(typeof(Item), id);
            }).Result;
        }
    }
}
