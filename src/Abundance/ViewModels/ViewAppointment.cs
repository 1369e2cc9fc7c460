/*
 * Shows an existing appointment and lets the user cancel it. The constructor formats the
 * appointment's start and end in local time and applies the module colors. CancelAppointment posts
 * the appointment's uuid to the server and reports the outcome through AppointmentCancelled or
 * CancelFailed, both raised on the main thread. CancelFailedMessage carries the error text for
 * CancelFailed handlers.
 */
using System;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using PostRequest = Abundance.Network.PostRequest;
using CylaNix.Network;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace Abundance.ViewModels
{
    class ViewAppointment : Base
    {
        /// <summary>
        /// Kept for its uuid in the cancel request; the display strings are built once in the
        /// constructor.
        /// </summary>
        private Appointment Appointment;

        private string selectedStartDate;
        /// <summary>
        /// Start date of the selected slot
        /// </summary>
        public string SelectedStartDate
        {
            get
            {
                return selectedStartDate;
            }
            set
            {
                selectedStartDate = value;
                this.OnPropertyChanged("SelectedStartDate");
            }
        }

        private string selectedEndDate;
        /// <summary>
        /// End date of the selected slot
        /// </summary>
        public string SelectedEndDate
        {
            get
            {
                return selectedEndDate;
            }
            set
            {
                selectedEndDate = value;
                this.OnPropertyChanged("SelectedEndDate");
            }
        }

        private Module Module;

        private Color textColor;

        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
                this.OnPropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// Starts empty and is overwritten on each failure; a later success does not reset it.
        /// </summary>
        public string CancelFailedMessage = "";

        public ViewAppointment(Module module, Appointment appointment)
        {
            this.Appointment = appointment;
            this.Module = module;

            // Converted to local time before formatting. The escaped slashes keep '/' whatever the
            // culture's separator is, and a null time gives a null string.
            SelectedStartDate = appointment.starts_at?.ToLocalTime().ToString("MM\\/dd\\/yyyy @ hh:mm tt");
            SelectedEndDate = appointment.ends_at?.ToLocalTime().ToString("MM\\/dd\\/yyyy @ hh:mm tt");
            Title = "View Appointment";
            TextColor = Color.FromHex(Module.settings["text_color"]);
            BackgroundColor = Color.FromHex(Module.settings["background_color"]);
        }

        public event EventHandler AppointmentCancelled;

        public event EventHandler CancelFailed;

        public async Task CancelAppointment()
        {
            OnBeginLoading();
            await Task.Run(() =>
            {
                // Only the uuid and the user token are sent.
                using (PostRequest postRequest = new PostRequest("/api/v2/mobile/abundance/appointments/cancel-appointment/" + Appointment.uuid, "user-token=" + AppConfig.UserToken, false))
                {
                    postRequest.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        // Any response counts as cancelled; the body is not read.
                        OnAppointmentCancelled();
                    };

                    postRequest.HTTPError += delegate (object sender, HTTPErrorEventArgs e)
                    {
                        OnCancelFailed(e.Message);
                    };

                    postRequest.ExpectsJSONResponse = true;

                    postRequest.SendRequest();
                }
            });
            // Loading ends here after the await, whether the request succeeded or failed; the
            // event handlers only report the outcome.
            OnFinishedLoading();
        }

        protected void OnCancelFailed(string message)
        {
            // Set before the event is queued, so CancelFailed handlers, which run later on the
            // main thread, can read it.
            CancelFailedMessage = message;
            Device.BeginInvokeOnMainThread(() =>
            {
                CancelFailed?.Invoke(this, new EventArgs());
            });

        }

        protected void OnAppointmentCancelled()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AppointmentCancelled?.Invoke(this, new EventArgs());
            });
        }
    }
}
