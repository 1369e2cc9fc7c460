/*
 * Data record for one capability: numeric id, name, description, slug, an integer default value,
 * module and category.
 */
namespace CylaNix.Models
{
    public class Capability
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string slug { get; set; }
        public int @default { get; set; }
        public string module { get; set; }
        public string category { get; set; }
    }
}
