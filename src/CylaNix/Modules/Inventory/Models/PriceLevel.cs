/*
 * Plain price level record with an id, title, name, level and description; all are strings except
 * id.
 */
namespace CylaNix.Modules.Inventory.Models
{
    class PriceLevel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string name { get; set; }
        public string level { get; set; }
        public string description { get; set; }
    }
}
