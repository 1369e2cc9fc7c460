/*
 * One line of an invoice, tied to it by invoice_id, with a quantity, unit price, type and sort
 * position; none of its setters raise change notices.
 */
using CylaNix.Models.Objects;

namespace CylaNix.Modules.Billing.Models
{
    public class InvoiceItem : Model
    {
        private int _invoice_id;
        private string _description;
        private int _quantity;
        private double _price;
        private string _type;
        private int _sort_order;

        public int invoice_id
        {
            get { return this._invoice_id; }
            set { this._invoice_id = value; }
        }

        public string description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public int quantity
        {
            get { return this._quantity; }
            set { this._quantity = value; }
        }

        public double price
        {
            get { return this._price; }
            set { this._price = value; }
        }

        /// <summary>
        /// Worked out on each read and never stored: quantity 3 at price 2.5 gives 7.5. The int
        /// quantity is widened to double before multiplying.
        /// </summary>
        public double total
        {
            get { return this._quantity * this._price; }
        }

        public string type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public int sort_order
        {
            get { return this._sort_order; }
            set { this._sort_order = value; }
        }

        public InvoiceItem()
        {

        }
    }
}
