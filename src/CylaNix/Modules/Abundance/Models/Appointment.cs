/*
 * Holds one appointment: name, description, uuid and an optional start and end time. Each setter
 * stores its value and then raises a change notice under the property's own name, so bound views
 * refresh. The constructor sets the object type the base model works with, and Load fetches one
 * saved appointment by id.
 */
using System;
using CylaNix.Models.Objects;

namespace CylaNix.Modules.Abundance.Models
{
    public class Appointment : Model
    {
        private string _name;
        private string _description;
        private string _uuid;

        /// <summary>
        /// Null means no time is set; nothing here checks that the end comes after the start.
        /// </summary>
        private DateTime? _starts_at;
        private DateTime? _ends_at;

        public string name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                this.OnPropertyChanged("name");
            }
        }

        public string description
        {
            get { return this._description; }
            set
            {
                this._description = value;
                this.OnPropertyChanged("description");
            }
        }

        public string uuid
        {
            get { return this._uuid; }
            set
            {
                this._uuid = value;
                this.OnPropertyChanged("uuid");
            }
        }

        public DateTime? starts_at
        {
            get { return this._starts_at; }
            set
            {
                this._starts_at = value;
                this.OnPropertyChanged("starts_at");
            }
        }

        public DateTime? ends_at
        {
            get { return this._ends_at; }
            set
            {
                this._ends_at = value;
                this.OnPropertyChanged("ends_at");
            }
        }

        public Appointment() : base()
        {
            this.ObjectType = "abundance_appointment";
        }

        /// <summary>
        /// Blocks the caller until the base loader finishes; running it inside Task.Run keeps the
        /// await off the caller's context. A null result casts to null, an object of another type
        /// throws on the cast, and loader errors surface wrapped in an AggregateException.
        /// </summary>
        public static Appointment Load(int id)
        {
            return (Appointment)System.Threading.Tasks.Task.Run(async () =>
            {
                return await Model.Load(typeof(Appointment), id);
            }).Result;
        }
    }
}
