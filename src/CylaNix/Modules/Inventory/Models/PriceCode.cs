/*
 * Plain price code record with an id, code, name and description.
 */
namespace CylaNix.Modules.Inventory.Models
{
    class PriceCode
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string description { get; set; }
    }
}
