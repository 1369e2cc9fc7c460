/*
 * Internal contract for a list view model. It holds the page number, row count, sort field and
 * order, search text, filters and extra string arguments. It exposes commands to search and to
 * load objects into an observable collection. ListViewItem holds a Type for the list's items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CylaNix.Models;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.ViewModels
{
    internal interface IList
    {
        ICommand DoSearchCommand { get; }
        ICommand LoadObjects { get; }

        String SortOrder { get; set; }
        String SortBy { get; set; }
        Int32 Page { get; set; }
        Int32 RowCount { get; set; }
        SortedList<String, String> Arguments { get; set; }
        List<Filter> Filters { get; set; }
        ObservableCollection<Model> Objects { get; set; }
        string SearchText { get; set; }
        Type ListViewItem { get; set; }
    }
}
