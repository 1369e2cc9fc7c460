/*
 * Holds the bindable state that view models share and tells listeners when it changes: each
 * property setter stores the value and then raises PropertyChanged with the property's name, even
 * when the value is the same as before. Subclasses mark a load by calling OnBeginLoading and later
 * OnFinishedLoading, which change IsLoading before raising their events, so a handler already sees
 * the new flag. OnErrorLoading only passes the error on and leaves IsLoading as it was.
 */
using System;
using System.ComponentModel;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Network;
using Xamarin.Forms;

namespace CylaNix.ViewModels
{
    /// <summary>
    /// Base of every view model: title, loading state, the record's type and id, colours, and the
    /// loading events. The events may be raised off the UI thread.
    /// </summary>
    public class Base : INotifyPropertyChanged, IBaseViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler BeginLoading;
        public event EventHandler FinishedLoading;
        public event EventHandler<HTTPErrorEventArgs> ErrorLoading;

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { isRefreshing = value; OnPropertyChanged("IsRefreshing"); }
        }

        /// <summary>
        /// These two raise no PropertyChanged, so bindings do not see later changes to them.
        /// </summary>
        public string ObjectType { get; set; }
        public int ObjectID { get; set; }

        /// <summary>
        /// The three colours are read from App.Settings when the view model is built, so a settings
        /// change made afterwards reaches it only through these setters.
        /// </summary>
        private Color primaryColor = Color.FromHex(App.Settings.PrimaryColor);
        public Color PrimaryColor
        {
            get { return primaryColor; }
            set { primaryColor = value; OnPropertyChanged("PrimaryColor"); }
        }

        private Color secondaryColor = Color.FromHex(App.Settings.SecondaryColor);
        public Color SecondaryColor
        {
            get { return secondaryColor; }
            set { secondaryColor = value; OnPropertyChanged("SecondaryColor"); }
        }

        private Color backgroundColor = Color.FromHex(App.Settings.BackgroundColor);
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; OnPropertyChanged("BackgroundColor"); }
        }

        protected virtual void OnBeginLoading()
        {
            IsLoading = true;
            BeginLoading?.Invoke(this, new EventArgs());
        }

        protected virtual void OnFinishedLoading()
        {
            IsLoading = false;
            FinishedLoading?.Invoke(this, new EventArgs());
        }

        protected void OnErrorLoading(HTTPErrorEventArgs e)
        {
            ErrorLoading?.Invoke(this, e);
        }

        /// <summary>
        /// The name must match the property's name exactly, because bindings compare it with the
        /// path they watch.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
