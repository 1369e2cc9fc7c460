/*
 * Data record for a role: id, name, description, slug, an integer default and the capabilities
 * attached to it.
 */
using System.Collections.Generic;

namespace CylaNix.Models
{
    public class Role
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string slug { get; set; }
        public int @default { get; set; }
        public List<Capability> capabilities { get; set; }
    }
}
