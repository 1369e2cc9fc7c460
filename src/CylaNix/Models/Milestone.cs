/*
 * Two data records, Milestone and Status, held in public fields, each with a sort_order. Each
 * title returns name, and Status also carries an integer milestone.
 */
namespace CylaNix.Models
{
    public class Milestone
    {
        public int id;
        public string name;
        public string description;
        public int sort_order;
        public string object_type;
        public string title
        {
            get { return name;  }
        }
    }

    public class Status
    {
        public int id;
        public string name;
        public string description;
        public int sort_order;
        public string object_type;
        public int milestone;
        public string title
        {
            get { return name; }
        }
    }
}
