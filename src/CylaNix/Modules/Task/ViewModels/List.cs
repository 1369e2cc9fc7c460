/*
 * View model for the main task list. Before each load, List_BeginLoading rebuilds Filters from
 * MineOnly and HideCompleted, which are both on by default. It also adds parent_id and parent_type
 * arguments when a parent is set. Tasks sort by due date ascending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CylaNix.App;
using CylaNix.Models;
using CylaNix.ViewModels;
using CylaNix.ViewModels.Object;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.ViewModels
{
	class List : CylaNix.ViewModels.Object.List
	{
		#region Properties

		private bool hideCompleted = true;
		public bool HideCompleted {
			get => hideCompleted;
			set {
				hideCompleted = value;
				OnPropertyChanged(nameof(HideCompleted));
			}
		}

		private bool mineOnly = true;
		public bool MineOnly {
			get => mineOnly;
			set {
				mineOnly = value;
				OnPropertyChanged(nameof(MineOnly));
			}
		}

		public int ParentId { get; set; }
		public string ParentType { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// The base always receives "task", whatever ObjectType holds.
		/// </summary>
		public List(string ObjectType) : base("task")
		{
			BeginLoading += List_BeginLoading;
			SortBy = "due";
			SortOrder = "asc";
		}


		#endregion

		#region Controllers

		void List_BeginLoading(object sender, EventArgs e)
		{
			Filters.Clear();

			if (mineOnly) {
				Filters.Add(new CylaNix.Models.Filter() {
					property = "owner",
					@operator = "equal",
					value = new string[] { Runtime.CurrentUser.id.ToString() }
				});
			}

			if (hideCompleted) {
				var filter = new CylaNix.Models.Filter() {
					property = "status",
					@operator = "equal"
				};
				// The last task status counts as completed, and the filter keeps every other
				// status id plus "0". With statuses 1, 2, 3 the value is ["1", "2", "0"]. Last
				// throws when no task statuses exist.
				var complete_status = Runtime.Statuses
					.GetStatuses("task")
					.Last();
				var incomplete_statuses = Runtime.Statuses
					.GetStatuses("task")
					.Where(x => x.id != complete_status.id);
				List<string> validStatuses = new List<string>();
				foreach(var item in incomplete_statuses) {
					validStatuses.Add(item.id.ToString());
				}
				validStatuses.Add("0");

				filter.value = validStatuses.ToArray();

				Filters.Add(filter);
			}

			// Both a parent type and a positive id are needed. Existing argument entries are
			// overwritten, not duplicated.
			if (!string.IsNullOrEmpty(ParentType) && ParentId > 0) {
				if (Arguments.ContainsKey("parent_id")) {
					Arguments["parent_id"] = ParentId.ToString();
				} else {
					Arguments.Add("parent_id", ParentId.ToString());
				}

				if (Arguments.ContainsKey("parent_type")) {
					Arguments["parent_type"] = ParentType;
				} else {
					Arguments.Add("parent_type", ParentType);
				}
			}
		}

		#endregion
	}
}
