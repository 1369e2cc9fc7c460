/*
 * Represents a warehouse as a Model whose ObjectType is "inventory_warehouse". It holds a name, a
 * description and a postal address split into street, city, state, zip and country. Each scalar
 * setter stores the value and then raises OnPropertyChanged with the property's name, while the
 * shelves list is a plain auto-property that raises no notification. The static Load passes the
 * type and id to Model.Load, waits for the result and casts it.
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
    /// Inventory warehouse
    /// </summary>
    public class InventoryWarehouse : Model
    {
        private string _name;
        private string _description;
        /// <summary>
        /// The address parts are separate strings with no validation or formatting. A caller
        /// building a one-line address must join them itself, and any part may be null because none
        /// is initialised.
        /// </summary>
        private string _address_street;
        private string _address_city;
        private string _address_state;
        /// <summary>
        /// zip is a string rather than a number, so leading zeros, as in 01234, are kept.
        /// </summary>
        private string _address_zip;
        private string _address_country;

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
                // OnPropertyChanged is called after the field is written, so a listener that reads
                // name inside its handler sees the new value.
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
        /// Address Street
        /// </summary>
        public string address_street
        {
            get
            {
                return _address_street;
            }
            set
            {
                _address_street = value;
                OnPropertyChanged("address_street");
            }
        }

        /// <summary>
        /// Address City
        /// </summary>
        public string address_city
        {
            get
            {
                return _address_city;
            }
            set
            {
                _address_city = value;
                OnPropertyChanged("address_city");
            }
        }

        /// <summary>
        /// Address State
        /// </summary>
        public string address_state
        {
            get
            {
                return _address_state;
            }
            set
            {
                _address_state = value;
                OnPropertyChanged("address_state");
            }
        }

        /// <summary>
        /// Address Zip
        /// </summary>
        public string address_zip
        {
            get
            {
                return _address_zip;
            }
            set
            {
                _address_zip = value;
                OnPropertyChanged("address_zip");
            }
        }

        /// <summary>
        /// Address Country
        /// </summary>
        public string address_country
        {
            get
            {
                return _address_country;
            }
            set
            {
                _address_country = value;
                OnPropertyChanged("address_country");
            }
        }

        /// <summary>
        /// Shelf for warehouse
        /// </summary>
        public List<InventoryShelf> shelves { get; set; }

        /// <summary>
        /// Inventory warehouse
        /// </summary>
        public InventoryWarehouse() { ObjectType = "inventory_warehouse"; }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static InventoryWarehouse Load(int id)
        {
            // Waits synchronously on Task.Run(...).Result. A failure in the loader surfaces here
            // as an AggregateException, and a result that isn't a warehouse makes the cast throw
            // InvalidCastException.
            return (InventoryWarehouse)Task.Run(async () =>
            {
                return await Model.Load(typeof(InventoryWarehouse), id);
            }).Result;
        }
    }
}
