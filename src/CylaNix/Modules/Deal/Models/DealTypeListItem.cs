/*
 * Holds one deal-type list entry (key, title, count and a System.Type) for data binding, with
 * change notification on some properties.
 */
using System;
using System.ComponentModel;

namespace CylaNix.Modules.Deal.Models
{
    class DealTypeListItem : INotifyPropertyChanged
    {
        string type;
        string title;
        int count;
        Type pageType;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setting Type or PageType raises no PropertyChanged, so listeners are told only about
        /// Title and DealCount changes.
        /// </summary>
        public string Type {
            get { return type; }
            set { type = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }
        public int DealCount
        {
            get { return count; }
            set { count = value; OnPropertyChanged("DealCount"); }
        }
        public Type PageType
        {
            get { return pageType; }
            set { pageType = value; }
        }

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute]string propertyName = null)
        {
            // With no subscribers, nothing is raised; an omitted name defaults to the calling
            // member's name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
