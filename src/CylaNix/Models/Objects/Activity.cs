/*
 * Data record for one activity on an object: title, creator and assignee as id and name pairs,
 * object id and type, activity type, data and creation text.
 */
namespace CylaNix.Models.Objects
{
    public class Activity
    {
        public string title { get; set; }
        public string created_by_name { get; set; }
        public int created_by { get; set; }
        public int assigned_to { get; set; }
        public string assigned_to_name { get; set; }
        public int object_id { get; set; }
        public string object_type { get; set; }
        public string type { get; set; }
        public string data { get; set; }
        public string created_at_text { get; set; }
    }
}
