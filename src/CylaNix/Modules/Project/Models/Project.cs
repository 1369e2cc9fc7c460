/*
 * Base project record holding a type, notes, a client id and three money figures; each setter
 * raises a change notice. Subclasses preset the type, and Load waits on Model.Load.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class Project : Model
	{

		/// <summary>
		/// Protected so that subclass constructors can set it directly, which stores the type
		/// without raising a change notice.
		/// </summary>
		protected string _type;

		public string type {
			get
			{
				return _type;
			}
			set
			{
				_type = value;
				OnPropertyChanged("type");
			}
		}

		private string _notes;

		public string notes
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
				OnPropertyChanged("notes");
			}
		}

		private int _client_id;
		public int client_id
		{
			get
			{
				return _client_id;
			}
			set
			{
				_client_id = value;
				OnPropertyChanged("client_id");
			}
		}

		private double _cost;
		public double cost {
			get
			{
				return _cost;
			}
			set
			{
				_cost = value;
				OnPropertyChanged("cost");
			}
		}

		private double _price;
		public double price {
			get
			{
				return _price;
			}
			set
			{
				_price = value;
				OnPropertyChanged("price");
			}
		}

		/// <summary>
		/// Profit is stored as given; nothing here derives it from cost and price.
		/// </summary>
		private double _profit;
		public double profit {
			get
			{
				return _profit;
			}
			set
			{
				_profit = value;
				OnPropertyChanged("profit");
			}
		}

		public Project() : base()
		{
			ObjectType = "project";
		}

		public static Project Load(int id)
		{
			return (Project)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(Project), id)).Result;
		}

	}
}
