/*
 * Data record for one change to a field: when it was made, previous and current value, and user.
 */
using System;

namespace CylaNix.Models.Objects
{
    public class ChangeLog
    {
        public DateTime created_at { get; set; }
        public string field { get; set; }
        public string previous_value { get; set; }
        public string current_value { get; set; }
        public string user { get; set; }
    }
}
