/*
 * Holds a user's profile and point balance for data binding. Each property setter stores its
 * backing field and raises PropertyChanged so bound views refresh, while the two redemption lists
 * announce their own additions and removals.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CylaNix.Modules.Abundance.Models {
    public class User: INotifyPropertyChanged {

        public event PropertyChangedEventHandler PropertyChanged;

        private int _id;
        private string _first_name;
        private string _last_name;
        private string _email;
        private string _uuid;
        private int _available_points;

        public int id {
            get {
                return this._id;
            }

            set {
                // Notifies even when the new value equals the old one.
                this._id = value;

                OnPropertyChanged("id");
            }
        }

        public string first_name {
            get {
                return this._first_name;
            }

            set {
                this._first_name = value;

                this.OnPropertyChanged("first_name");
                // display_name has no field of its own, so each name setter must announce it too,
                // or bound display names go stale.
                this.OnPropertyChanged("display_name");
            }
        }

        public string last_name {
            get {
                return this._last_name;
            }

            set {
                this._last_name = value;

                this.OnPropertyChanged("last_name");
                this.OnPropertyChanged("display_name");
            }
        }

        public string display_name {
            get {
                // Joins the names with one space; "Ana" with a null last name gives "Ana " because
                // null concatenates as empty.
                return this._first_name + " " + this._last_name;
            }
        }

        public string email {
            get {
                return this._email;
            }

            set {
                this._email = value;

                this.OnPropertyChanged("email");
            }
        }

        public string uuid {
            get {
                return this._uuid;
            }

            set {
                // Unlike the other setters, this raises no PropertyChanged, so bindings do not see
                // uuid changes.
                this._uuid = value;
            }
        }

        public int available_points {
            get {
                return this._available_points;
            }

            set {
                this._available_points = value;

                this.OnPropertyChanged("available_points");
            }
        }

        /// <summary>
        /// These are public fields created per instance, so replacing a whole collection is not
        /// announced.
        /// </summary>
        public ObservableCollection<DealRedemption> deal_redemptions = new ObservableCollection<DealRedemption>();
        public ObservableCollection<RewardRedemption> reward_redemptions = new ObservableCollection<RewardRedemption>();

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            // The null-conditional call skips raising when nothing is subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
