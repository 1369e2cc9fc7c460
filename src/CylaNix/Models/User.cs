/*
 * Data record for a user: id, first and last name, display name, email, a flat list of capability
 * strings and time clock job codes.
 */
using CylaNix.Modules.TimeClock.Models;
using System.Collections.Generic;

namespace CylaNix.Models
{
    public class User
    {
        public int id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string display_name { get; set; }
        public string email { get; set; }
        public List<string> all_capabilities { get; set; }
        public List<JobCode> job_codes { get; set; }
    }
}
