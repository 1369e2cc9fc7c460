/*
 * Shapes for one ticket activity entry. An entry has a type, a created-at text, and a list of
 * field changes, each naming a field and its current value. It also has data holding the creator's
 * name and email, a message number and id, and a note.
 */
using System.Collections.Generic;
namespace CylaNix.Modules.Ticket.Models
{
	public class Activity
	{
		public List<ActivityChanges> changes { get; set; }

		public string created_at_text { get; set; }

		public ActivityData data { get; set; }

		public string type { get; set; }
	}

	public class ActivityData
	{
		public ActivityDataCreatedBy created_by { get; set; }

		public int message { get; set; }

		public string message_id { get; set; }

		public string note { get; set; }
	}

	public class ActivityDataCreatedBy
	{
		public string name { get; set; }

		public string email { get; set; }
	}

	public class ActivityChanges
	{
		public string field { get; set; }

		public string current_value { get; set; }
	}
}
