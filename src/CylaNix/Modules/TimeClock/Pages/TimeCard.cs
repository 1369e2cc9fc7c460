/*
 * A page that lists the current user's time entries in a grid and opens a detail page when an
 * entry row is tapped. The page binds to its view model: page IsBusy follows IsLoading, and the
 * title follows Title. The view model's load events drive the grid's busy spinner and error
 * alerts. Load is called each time the page appears and on pull-to-refresh. Rows are ordered
 * newest first.
 */
using System;

using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Pages
{
    public class TimeCard : ContentPage
    {
        private SfDataGrid table;

        /// <summary>
        /// Created when the field initializes, so the constructor can use it as both BindingContext
        /// and grid source.
        /// </summary>
        protected ViewModels.TimeCard ViewModel = new ViewModels.TimeCard();

        public TimeCard()
        {
            // Has to be set before the two bindings below, so that "IsLoading" and "Title" resolve
            // against the view model.
            this.BindingContext = ViewModel;
            this.SetBinding(Page.IsBusyProperty, (new Binding("IsLoading")));
            this.SetBinding(Page.TitleProperty, (new Binding("Title")));

            // The grid holds the view model's TimeEntries instance, so it shows whatever Load puts
            // into that collection. User sorting is switched off, so the order comes only from the
            // sort description added below.
            this.table = new SfDataGrid()
            {
                AllowPullToRefresh = true,
                PullToRefreshCommand = new Command(this.Table_Refresh),
                ItemsSource = this.ViewModel.TimeEntries,
                AutoGenerateColumns = false,
                AllowSorting = false,
                AllowTriStateSorting = false,
                AllowMultiSorting = false,
                AutoExpandGroups = true
            };

            // Orders rows by a field that has no column of its own, not by the text in the Date
            // column.
            this.table.SortColumnDescriptions.Add(new SortColumnDescription()
            {
                ColumnName = "start_date_sortable",
                SortDirection = Syncfusion.Data.ListSortDirection.Descending
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "isApprovedText",
                HeaderText = "Approval",
                MinimumWidth = 75
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "start_date",
                HeaderText = "Date",
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidth = 80
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "time_in",
                HeaderText = "In",
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidth = 80
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "time_out",
                HeaderText = "Out",
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidth = 80
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "total_time",
                HeaderText = "Total",
                LineBreakMode = LineBreakMode.NoWrap,
                MinimumWidth = 80
            });

            // Nested property path: reads the code of the entry's job_code object. The Pay Code
            // column below maps the entry's own code.
            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "job_code.code",
                HeaderText = "Job Code",
                MinimumWidth = 75,
                LineBreakMode = LineBreakMode.NoWrap
            });


            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "code",
                HeaderText = "Pay Code",
                MinimumWidth = 75,
                LineBreakMode = LineBreakMode.NoWrap
            });

            this.table.Columns.Add(new GridTextColumn()
            {
                MappingName = "note_count",
                HeaderText = "Notes",
                MinimumWidth = 60,
                LineBreakMode = LineBreakMode.NoWrap
            });

            this.table.GridTapped += Table_GridTapped;

            this.Content = this.table;

            this.ViewModel.BeginLoading += this.ViewModel_BeginLoading;
            this.ViewModel.FinishedLoading += this.ViewModel_FinishedLoading;

            // The handler may run off the UI thread, so the alert is queued onto the main thread.
            this.ViewModel.ErrorLoading += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };

            // Appearing fires each time the page is shown again, including the return from a
            // detail page, so the list is reloaded then too.
            this.Appearing += TimeCard_Appearing;
        }

        private void ViewModel_FinishedLoading(object sender, EventArgs e)
        {
            // Only clears the grid's own busy indicator; the page's IsBusy stays bound to
            // IsLoading.
            this.table.IsBusy = false;
        }

        private void ViewModel_BeginLoading(object sender, EventArgs e)
        {
            this.table.IsBusy = true;
        }

        /// <summary>
        /// The command parameter is ignored; a refresh is simply a full Load.
        /// </summary>
        private void Table_Refresh(object obj)
        {
            this.ViewModel.Load();
        }

        /// <summary>
        /// Async void because it is an event handler; failures in PushAsync cannot reach the
        /// caller.
        /// </summary>
        private async void Table_GridTapped(object sender, GridTappedEventArgs e)
        {
            // RowData can be something other than a TimeEntry row, such as the header row, which
            // opens nothing.
            if (!(e.RowData is Models.TimeEntry)) return;
            var p = new Pages.TimeEntry(e.RowData as Models.TimeEntry);

            await this.Navigation.PushAsync(p);
        }

        private void TimeCard_Appearing(object sender, EventArgs e)
        {
            this.ViewModel.Load();
        }
    }
}
