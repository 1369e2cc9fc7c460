/*
 * Shows an object's change history as a grid with fixed columns: date, property, previous value,
 * new value and user. Rows are sorted newest first. The view model supplies the rows and the
 * loading and refreshing flags that the page, grid and pull-to-refresh control bind to. The first
 * appearance does a full load. Every later appearance refreshes, and so does a pull gesture.
 */
using System;

using Xamarin.Forms;

using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfPullToRefresh.XForms;

using CylaNix.Network;
using CylaNix.Models.Objects;

using ViewModel = CylaNix.ViewModels.Object.ChangeLog;

namespace CylaNix.Pages.Object
{
	
    class ChangeLog : ContentPage
    {
		ViewModel ViewModel;
		
		private SfDataGrid table;
		private SfPullToRefresh refresh;
		
		private bool firstLoad = true;
		
        public ChangeLog(string type, int id)
        {
			ViewModel = new ViewModel {
				ObjectType = type,
				ObjectID = id,
				Title = "Change Log"
			};
			
			BindingContext = ViewModel;
			
			SetBinding(ContentPage.IsBusyProperty, new Binding("IsLoading"));
			SetBinding(ContentPage.TitleProperty, new Binding("Title"));
			
			ViewModel.ErrorLoading += (sender, e) => {
				Device.BeginInvokeOnMainThread (() => {
	                DisplayAlert("Error: " + e.Code, e.Message, "Ok");
	            });
			};

			// Columns are declared explicitly, so any other properties on the row objects are not
			// shown.
			table = new SfDataGrid {
				ItemsSource = ViewModel.Objects,
				AutoGenerateColumns = false,
				AutoExpandGroups = true
			};
			// Sorting on created_at descending puts the most recent change at the top.
			table.SortColumnDescriptions.Add(new SortColumnDescription {
				ColumnName = "created_at", 
				SortDirection = Syncfusion.Data.ListSortDirection.Descending
			});
			table.Columns.Add(new GridTextColumn {
				MappingName = "created_at",
				HeaderText = "Date",
				MinimumWidth = 75
			});
			table.Columns.Add(new GridTextColumn {
				MappingName = "field",
				HeaderText = "Property",
				MinimumWidth = 75
			});
			// Value and user columns do not wrap and are given at least 125 units of width, so
			// long values stay on one line.
			table.Columns.Add(new GridTextColumn {
				MappingName = "previous_value",
				HeaderText = "Previous Value",
				LineBreakMode = LineBreakMode.NoWrap,
				MinimumWidth = 125
			});
			table.Columns.Add(new GridTextColumn {
				MappingName = "current_value",
				HeaderText = "New Value",
				LineBreakMode = LineBreakMode.NoWrap,
				MinimumWidth = 125
			});
			table.Columns.Add(new GridTextColumn {
				MappingName = "user",
				HeaderText = "User",
				LineBreakMode = LineBreakMode.NoWrap,
				MinimumWidth = 125
			});
			table.SetBinding(SfDataGrid.IsBusyProperty, new Binding("IsLoading"));

			refresh = new SfPullToRefresh {
				PullingThreshold = 120,
				RefreshContentWidth = 40,
				RefreshContentHeight = 40,
				RefreshContentThreshold = 40,
				IsRefreshing = false,
				TransitionMode = TransitionType.SlideOnTop,
				PullableContent = table
			};
			refresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing"));
			refresh.Refreshing += Refresh_Refreshing;

			Content = refresh;
			
        }
		
		public ChangeLog(Model obj) : this(obj.GetObjectType(), obj.id)
		{
		}
		
		private void Refresh_Refreshing(object sender, EventArgs e)
		{
			if (ViewModel != null)
			{
				ViewModel.RefreshObjects.Execute(null);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The first appearance performs the initial load. After that, returning to the page
			// refreshes it so it picks up edits made elsewhere.
			if (firstLoad && ViewModel != null) {
				ViewModel.LoadObjects.Execute(null);
				firstLoad = false;
			} else {
				ViewModel.RefreshObjects.Execute(null);
			}
        }

    }

}
