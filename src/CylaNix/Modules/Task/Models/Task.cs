/*
 * Holds one task record. Each property raises a change notification under its own name, so bound
 * views such as the task list row update when a value is set. The constructor fixes ObjectType to
 * "task", and Load fetches one task by id synchronously.
 */
using System.Threading.Tasks;
using CylaNix.Views;
using CylaNix.Models.Objects;

namespace CylaNix.Modules.Task.Models
{
	public class Task : Model
	{
		#region Properties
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

		private string _priority;
		public string priority
		{
			get { return _priority; }
			set
			{
				_priority = value;
				OnPropertyChanged("priority");
			}
		}

		private string _due;
		public string due
		{
			get { return _due; }
			set
			{
				_due = value;
				OnPropertyChanged("due");
			}
		}

		private bool _due_today;
		public bool due_today
		{
			get { return _due_today; }
			set
			{
				_due_today = value;
				OnPropertyChanged("due_today");
			}
		}

		private bool _due_this_week;
		public bool due_this_week
		{
			get { return _due_this_week; }
			set
			{
				_due_this_week = value;
				OnPropertyChanged("due_this_week");
			}
		}

		private bool _overdue;
		public bool overdue
		{
			get { return _overdue; }
			set
			{
				_overdue = value;
				OnPropertyChanged("overdue");
			}
		}

		private bool _completed;
		public bool completed
		{
			get { return _completed; }
			set
			{
				_completed = value;
				OnPropertyChanged("completed");
			}
		}

		#endregion

		#region Constructors

		public Task()
		{
			ObjectType = "task";
		}

		#endregion

		#region Static Helpers

		public static Task Load(int id)
		{
			// Inside this class the name Task means the model, so the threading Task must be fully
			// qualified. Result blocks the caller until Model.Load finishes, and the as cast gives
			// null when the loaded object is not a Task.
			return (System.Threading.Tasks.Task.Run(async () =>
			{
				return await Model.Load(typeof(Task), id);
			}).Result) as Task;
		}

		#endregion
	}
}
