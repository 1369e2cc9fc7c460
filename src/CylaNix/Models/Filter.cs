/*
 * Data record for one filter: name, object type, type, target property, an array of values and an
 * operator.
 */
namespace CylaNix.Models
{
    public class Filter
    {
        public string name { get; set; }
        public string object_type { get; set; }
        public string type { get; set; }
        public string property { get; set; }
        public string[] value { get; set; }
        public string @operator { get; set; }
    }
}
