using System;

namespace Abundance.Models
{
    /// <summary>
    /// One entry of a message thread: source_type "user" is the business (CRM staff),
    /// "abundance_user" the app member.
    /// </summary>
    public class MessageReply
    {
        public int source_id { get; set; }
        public string source_type { get; set; }
        public int message_id { get; set; }
        public string message { get; set; }
        public DateTime created_at { get; set; }
    }
}
