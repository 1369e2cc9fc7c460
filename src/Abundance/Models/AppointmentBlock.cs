/*
 * Pairs a start and end time; the start and end properties read and write the two private fields
 * directly.
 */
using System;
namespace Abundance.Models
{
    class AppointmentBlock
    {
        DateTime _starts_at;
        DateTime _ends_at;

        public DateTime start { get { return this._starts_at; } set { this._starts_at = value; } }
        public DateTime end { get { return this._ends_at; } set { this._ends_at = value; } }
    }
}
