/*
 * Holds one deal record as a bindable model. Each setter stores its value and then raises
 * OnPropertyChanged with the property's own name, so bound views refresh on every assignment. The
 * constructor tags instances with the object type "deal". Load fetches one record by id through
 * the base class's asynchronous loader and waits for it, so callers get a Deal back synchronously.
 */
using CylaNix.Modules.Deal.ViewModels;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Modules.Deal.Models
{
    using Task = System.Threading.Tasks.Task;
    class Deal : CylaNix.Models.Objects.Model
    {
        #region "Property private vars"

        /// <summary>
        /// Protected, unlike the other backing fields, so derived deal models can read or set the
        /// type without raising a change notice.
        /// </summary>
        protected string _type;
        private string _notes;
        private int _client_id;
        private double _costs;
        private double _price;
        private double _profit;

        #endregion

        #region "Public properties"

        public string type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("type");
            }
        }

        public string notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                OnPropertyChanged("notes");
            }
        }
        /// <summary>
        /// Links the deal to a client; the deal create view model fills it from its ClientId when a
        /// new deal is built, and 0 there means no client was given.
        /// </summary>
        public int client_id
        {
            get { return _client_id; }
            set
            {
                _client_id = value;
                OnPropertyChanged("client_id");
            }
        }
        public double costs
        {
            get { return _costs; }
            set
            {
                _costs = value;
                OnPropertyChanged("costs");
            }
        }

        public double price
        {
            get { return _price; }
            set
            {
                _price = value;
                OnPropertyChanged("price");
            }
        }

        public double profit
        {
            get { return _profit; }
            set
            {
                _profit = value;
                OnPropertyChanged("profit");
            }
        }

        #endregion

        public Deal() : base()
        {
            // Set after the base constructor runs, so the base type's own setting of ObjectType is
            // replaced for every Deal.
            this.ObjectType = "deal";
        }

        public static Deal Load(int id)
        {//start Load
            // The async loader runs on a thread-pool task and Result blocks until it returns; the
            // cast expects the loader to hand back a Deal when asked for typeof(Deal).
            return (Deal)Task.Run(async () =>  { return await Load(typeof(Deal), id); } ).Result;
        }//end Load

    }
}
