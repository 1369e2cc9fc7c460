/*
 * Holds one entry of a project-type list for data binding: a type key, a display title, a project
 * count and a page type. Only Title and ProjectCount raise PropertyChanged when set, so a bound
 * view refreshes those two values and not the others.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CylaNix.Modules.Project.Models
{
    class ProjectTypeListItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string type;
        private string title;
        private int count;
        private Type pageType;

        public string Type { get => type; set => type = value; }
        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged();
            }
        }
        public int ProjectCount
        {
            get => count;
            set
            {
                count = value;
                OnPropertyChanged();
            }
        }
        public Type PageType { get => pageType; set => pageType = value; }

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, such as "Title". The null check
        /// skips raising the event when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
