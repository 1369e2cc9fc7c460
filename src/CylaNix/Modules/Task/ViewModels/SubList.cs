/*
 * View model for task lists nested under another record. Its load handler replaces the filters
 * with an owner filter for the current user and a filter that excludes the completed status. Both
 * are on by default, and tasks sort by due date ascending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CylaNix.App;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.ViewModels
{
	class SubList : CylaNix.ViewModels.Object.SubList
	{
		#region Properties

		private bool hideCompleted = true;
		public bool HideCompleted
		{
			get => hideCompleted;
			set
			{
				hideCompleted = value;
				OnPropertyChanged(nameof(HideCompleted));
			}
		}

		private bool mineOnly = true;
		public bool MineOnly
		{
			get => mineOnly;
			set
			{
				mineOnly = value;
				OnPropertyChanged(nameof(MineOnly));
			}
		}


		#endregion

		#region Constructors

		public SubList(string objectType) : base("task")
		{
			SortBy = "due";
			SortOrder = "asc";
		}

		/// <summary>
		/// objectType is not used. The chained constructor fixes the list to "task", and then the
		/// parent fields are set.
		/// </summary>
		public SubList(string objectType, string parentType, int parentId) : this("task")
		{
			this.ParentType = parentType;
			this.ParentId = parentId;
		}

		#endregion

		#region Controllers

		protected override void SubList_BeginLoading(object sender, EventArgs e)
		{
			base.SubList_BeginLoading(sender, e);

			// Filters are cleared after the base handler runs, so the filters below replace any
			// that the base added.
			Filters.Clear();

			if (mineOnly)
			{
				Filters.Add(new CylaNix.Models.Filter()
				{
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

				// As in the main list, the last status is treated as completed, and the rest plus
				// "0" are allowed.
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
		}

		#endregion
	}
}
