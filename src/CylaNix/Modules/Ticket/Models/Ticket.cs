/*
 * Holds one ticket record. subject, description, priority, client_id and type each raise a change
 * notification when set, while cc holds a list of clients and raises none. The constructor fixes
 * ObjectType to "ticket", and Load fetches one ticket by id synchronously.
 */
using System.Collections.Generic;
using CylaNix.Views;
using CylaNix.Models.Objects;
using System.Threading.Tasks;
using CylaNix.Modules.Client.Models;

namespace CylaNix.Modules.Ticket.Models
{
	public class Ticket : Model
	{
		#region Properties
		private string _subject;
		public string subject
		{
			get { return _subject; }
			set
			{
				_subject = value;
				OnPropertyChanged("subject");
			}
		}

		private string _description;
		public string description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("description");
			}
		}

		private int _priority;
		public int priority
		{
			get { return _priority; }
			set
			{
				_priority = value;
				OnPropertyChanged("priority");
			}
		}

		private int _client_id;
		public int client_id
		{
			get { return _client_id; }
			set
			{
				_client_id = value;
				OnPropertyChanged("client_id");
			}
		}

		private string _type;
		public string type
		{
			get { return _type; }
			set
			{
				_type = value;
				OnPropertyChanged("type");
			}
		}

		/// <summary>
		/// Replacing cc raises no change notification, so bound views do not see the new list.
		/// </summary>
		public List<CylaNix.Modules.Client.Models.Client> cc { get; set; }

		#endregion

		#region Constructors

		public Ticket()
		{
			ObjectType = "ticket";
		}

		#endregion

		#region Static Helpers

		public static Ticket Load(int id)
		{
			// Result blocks until Model.Load completes, and the as cast returns null when the
			// result is not a Ticket.
			return (System.Threading.Tasks.Task.Run(async () => {
				return await Model.Load(typeof(Ticket), id);
			}).Result) as Ticket;
		}

		#endregion
	}
}
