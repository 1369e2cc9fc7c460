/*
 * Holds one invoice: optional due date, total, balance, description, paid and overdue flags, and
 * its line items. Most setters raise a change notice, and the due date also raises one for due,
 * its text form. The constructor sets the object type "invoice", and Load fetches one by id,
 * blocking the caller until it arrives.
 */
using CylaNix.Models.Objects;
using System;
using System.Collections.Generic;

namespace CylaNix.Modules.Billing.Models
{
    public class Invoice : Model
    {
        private DateTime? _due_at;
        private double _total;
        private double _balance;
        private string _description;
        private bool _is_paid;
        private bool _is_overdue;

        public DateTime? due_at
        {
            get { return this._due_at; }
            set
            {
                this._due_at = value;
                this.OnPropertyChanged("due_at");
                this.OnPropertyChanged("due");
            }
        }

        /// <summary>
        /// Null, not an empty string, when no due date is set; otherwise the short date in the
        /// current culture.
        /// </summary>
        public string due
        {
            get
            {
                if (this._due_at == null)
                {
                    return null;
                }

                return ((DateTime)this._due_at).ToShortDateString();
            }
        }

        public double total
        {
            get { return this._total; }
            set
            {
                this._total = value;
                this.OnPropertyChanged("total");
            }
        }

        public double balance
        {
            get { return this._balance; }
            set
            {
                this._balance = value;
                this.OnPropertyChanged("balance");
            }
        }

        /// <summary>
        /// Set without a change notice, unlike the properties around it.
        /// </summary>
        public string description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// is_paid and is_overdue are stored flags; neither is worked out here from balance or
        /// due_at.
        /// </summary>
        public bool is_paid
        {
            get { return this._is_paid; }
            set
            {
                this._is_paid = value;
                this.OnPropertyChanged("is_paid");
            }
        }

        public bool is_overdue
        {
            get { return this._is_overdue; }
            set
            {
                this._is_overdue = value;
                this.OnPropertyChanged("is_overdue");
            }
        }

        /// <summary>
        /// Null until assigned; the constructor does not create a list.
        /// </summary>
        public List<InvoiceItem> items { get; set; }

        public Invoice() : base()
        {
            this.ObjectType = "invoice";
        }

        public static Invoice Load(int id)
        {
            return (Invoice)System.Threading.Tasks.Task.Run(async () =>
            {
                return await Model.Load(typeof(Invoice), id);
            }).Result;
        }
    }
}
