/*
 * Drives the new-appointment flow: it formats the chosen schedule slot for display, reserves the
 * slot on the server and, when the module requires payment, charges a card through Stripe.
 * ReserveAppointment and ChargeCard both send the slot's start and end to the server, and on
 * success the returned appointment lands in ReservedAppointment before AppointmentReserved fires.
 * Outcomes are reported through events raised on the main thread, with failure text left in
 * PaymentFailedMessage. SelectedAppointment must be set before either call, since both read its
 * times.
 */
using System;
using System.Threading.Tasks;

using Abundance.Models;
using Abundance.Network;
using PostRequest = Abundance.Network.PostRequest;

using CylaNix;
using CylaNix.Network;
using CylaNix.ViewModels;

using Newtonsoft.Json;

using Stripe;

using Syncfusion.SfSchedule.XForms;

using Xamarin.Forms;

namespace Abundance.ViewModels
{
    class NewAppointment : Base
    {
        private ScheduleAppointment selectedAppointment;
        /// <summary>
        /// Selected appointment object
        /// </summary>
        public ScheduleAppointment SelectedAppointment
        {
            get
            {
                return selectedAppointment;
            }
            set
            {
                selectedAppointment = value;
                // The escaped slashes print a literal '/' instead of the culture's date separator,
                // and hh with tt gives 12-hour time, so 14:05 shows as 02:05 followed by the
                // culture's PM designator. The value is read directly, so null must not be
                // assigned.
                this.SelectedStartDate = value.StartTime.ToString("MM\\/dd\\/yyyy @ hh:mm tt");
                this.SelectedEndDate = value.EndTime.ToString("MM\\/dd\\/yyyy @ hh:mm tt");

                this.OnPropertyChanged("SelectedAppointment");
            }
        }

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

        private Appointment reservedAppointment;
        /// <summary>
        /// Newly reserved appointment object
        /// </summary>
        public Appointment ReservedAppointment
        {
            get
            {
                return reservedAppointment;
            }
            set
            {
                reservedAppointment = value;

                // Server times are converted to local time before formatting; a null starts_at or
                // ends_at yields a null string instead of throwing.
                ReservedStartDate = value.starts_at?.ToLocalTime().ToString("MM\\/dd\\/yyyy @ hh:mm tt");
                ReservedEndDate = value.ends_at?.ToLocalTime().ToString("MM\\/dd\\/yyyy @ hh:mm tt");

                this.OnPropertyChanged("ReservedAppointment");
            }
        }

        private string reservedStartDate;
        /// <summary>
        /// Start date of the reserved slot
        /// </summary>
        public string ReservedStartDate
        {
            get
            {
                return reservedStartDate;
            }
            set
            {
                reservedStartDate = value;
                this.OnPropertyChanged("ReservedStartDate");
            }
        }

        private string reservedEndDate;
        /// <summary>
        /// End date of the reserved slot
        /// </summary>
        public string ReservedEndDate
        {
            get
            {
                return reservedEndDate;
            }
            set
            {
                reservedEndDate = value;
                this.OnPropertyChanged("ReservedEndDate");
            }
        }

        private Color textColor;
        /// <summary>
        /// Text color for the new appointment page
        /// </summary>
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

        private string creditCardNumber;
        /// <summary>
        /// Credit card number (Token)
        /// </summary>
        public string CreditCardNumber
        {
            get
            {
                return creditCardNumber;
            }

            set
            {
                creditCardNumber = value;
                this.OnPropertyChanged("CreditCardNumber");
            }
        }

        private string creditCardExpiryDate;
        /// <summary>
        /// Credit card expiry date (Token)
        /// </summary>
        public string CreditCardExpiryDate
        {
            get
            {
                return creditCardExpiryDate;
            }

            set
            {
                creditCardExpiryDate = value;
                this.OnPropertyChanged("CreditCardExpiryDate");
            }
        }

        private string creditCardCCV;
        /// <summary>
        /// Credit card CCV (Token)
        /// </summary>
        public string CreditCardCCV
        {
            get
            {
                return creditCardCCV;
            }

            set
            {
                creditCardCCV = value;
                this.OnPropertyChanged("CreditCardCCV");
            }
        }

        private bool paymentRequired;
        /// <summary>
        /// Whether or not payment is required for this appointment.
        /// </summary>
        public bool PaymentRequired
        {
            get
            {
                return paymentRequired;
            }
            set
            {
                paymentRequired = value;
                this.OnPropertyChanged("PaymentRequired");
            }
        }

        /// <summary>
        /// Filled by OnCardChargedFailed and OnAppointmentReserveFail before their events are
        /// queued, so handlers can read the reason.
        /// </summary>
        public string PaymentFailedMessage { get; set; }

        /// <summary>
        /// Supplies the colors, the payment flag and the Stripe key through its settings lookups.
        /// </summary>
        private Module Module;

        /// <summary>
        /// Constructor to initalize certain attributes
        /// </summary>
        public NewAppointment(Module module)
        {
            this.Module = module;
            Title = "New Appointment";
            // Colors are stored in the module settings as hex strings.
            TextColor = Color.FromHex(Module.settings["text_color"]);
            BackgroundColor = Color.FromHex(Module.settings["background_color"]);

            // Only the exact string "1" turns payment on; any other value leaves PaymentRequired
            // at its default of false.
            if (Module.settings["payment_required"] == "1")
            {
                PaymentRequired = true;
            }
        }

        /// <summary>
        /// Each of these four events is raised through Device.BeginInvokeOnMainThread, so
        /// subscribers can update the UI directly.
        /// </summary>
        public event EventHandler CardCharged;
        public event EventHandler CardChargedFailed;

        public event EventHandler AppointmentReserved;
        public event EventHandler AppointmentReserveFail;

        public async Task ReserveAppointment()
        {
            OnBeginLoading();
            await Task.Run(() =>
            {
                // Times are sent in 24-hour form with the seconds forced to 00, so a 2:05 PM start
                // is sent as 14:05:00 after the date. No time-zone conversion is applied here,
                // unlike the ToLocalTime used for server times.
                using (PostRequest postRequest = new PostRequest("/api/v2/mobile/abundance/appointments/reserve-appointment", "user-token=" + AppConfig.UserToken + "&start=" + SelectedAppointment.StartTime.ToString("yyyy-MM-dd HH:mm:00") + "&end=" + SelectedAppointment.EndTime.ToString("yyyy-MM-dd HH:mm:00"), false))
                {
                    postRequest.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        // An empty body raises neither event; only the loading state ends.
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            ReservedAppointment = JsonConvert.DeserializeObject<Appointment>(e.Data);
                            OnAppointmentReserved();
                        }
                    };

                    // The HTTP error's message becomes the failure text.
                    postRequest.HTTPError += delegate (object sender, HTTPErrorEventArgs e)
                    {
                        OnAppointmentReserveFail(e.Message);
                    };

                    postRequest.ExpectsJSONResponse = true;

                    postRequest.SendRequest();

                }
            });
            // Reached after the await whether the reservation succeeded, failed or got an empty
            // body.
            OnFinishedLoading();
        }

        /// <summary>
        /// Validates the entered card, asks Stripe for a single-use token, then posts the token
        /// together with the slot to the server, whose response is handled like a reservation.
        /// Returns false only for failures found before the server request; after that it returns
        /// true, and the charge outcome arrives through CardCharged or CardChargedFailed.
        /// </summary>
        public async Task<bool> ChargeCard()
        {
            // Each early return below goes through OnCardChargedFailed, which ends the loading
            // state started here.
            OnBeginLoading();

            if (String.IsNullOrEmpty(CreditCardNumber) || String.IsNullOrEmpty(CreditCardExpiryDate) || String.IsNullOrEmpty(CreditCardCCV))
            {
                OnCardChargedFailed("Please enter all payment information");
                return false;
            }

            // The key comes from the module settings. It is set on Stripe's static configuration,
            // so it also applies to later Stripe calls in the process.
            StripeConfiguration.SetApiKey(Module.settings["stripe_public_key"]);

            // Expects MM/YYYY. A one-digit month or a year under four digits fails the length
            // check below, and with extra slashes only the first two parts are read.
            var cardExpirationDate = CreditCardExpiryDate.Split('/');
            if(cardExpirationDate.Length < 2)
            {
                OnCardChargedFailed("Unable to parse expiration date.");
                return false;
            }

            if(cardExpirationDate[0].Length < 2 || cardExpirationDate[1].Length < 4)
            {
                OnCardChargedFailed("Expiration date not in the correct format: MM/YYYY");
                return false;
            }
            
            int expirationMonth;
            int expirationYear;

            // The lengths alone don't prove the parts are numbers: "ab/cdef" passes the checks
            // above and is stopped here.
            if (!int.TryParse(cardExpirationDate[0], out expirationMonth) || !int.TryParse(cardExpirationDate[1], out expirationYear))
            {
                OnCardChargedFailed("Expiration Date Invalid");
                return false;
            }

            var tokenOptions = new StripeTokenCreateOptions
            {
                Card = new StripeCreditCardOptions
                {
                    Number = CreditCardNumber,
                    ExpirationYear = expirationYear,
                    ExpirationMonth = expirationMonth,
                    Cvc = CreditCardCCV, 
                },
            };

            // The card details go to Stripe only; the server receives just the resulting token's
            // Id.
            var tokenService = new StripeTokenService();
            StripeToken stripeToken;
            try
            {
                // Any failure, a declined card or a lost connection, is reported as a failed charge.
                stripeToken = await tokenService.CreateAsync(tokenOptions);
            }
            catch (Exception e)
            {
                // Stripe's error text is shown to the user through PaymentFailedMessage.
                OnCardChargedFailed(e.Message);
                return false;
            }

            await Task.Run(() =>
            {
                // Uses the same slot format as ReserveAppointment with the payment token added;
                // the response carries the reserved appointment.
                using (PostRequest postRequest = new PostRequest("/api/v2/mobile/abundance/appointments/take-payment", "payment-token=" + stripeToken.Id + "&user-token=" + AppConfig.UserToken + "&start=" + SelectedAppointment.StartTime.ToString("yyyy-MM-dd HH:mm:00") + "&end=" + SelectedAppointment.EndTime.ToString("yyyy-MM-dd HH:mm:00"), false))
                {
                    postRequest.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        // CardCharged fires for any response before the body is checked; an empty
                        // body then skips the reservation step.
                        OnCardCharged();

                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            ReservedAppointment = JsonConvert.DeserializeObject<Appointment>(e.Data);
                            OnAppointmentReserved();
                        }
                    };

                    postRequest.HTTPError += delegate (object sender, HTTPErrorEventArgs e)
                    {
                        OnCardChargedFailed(e.Message);
                    };

                    postRequest.ExpectsJSONResponse = true;

                    postRequest.SendRequest();
                }
            });

            // Reaching here only means the token was created and the payment request was made.
            return true;
        }

        /// <summary>
        /// Ends loading and blanks the card fields through their setters, so bound inputs clear
        /// before CardCharged reaches subscribers.
        /// </summary>
        private void OnCardCharged()
        {
            OnFinishedLoading();

            //Reset 
            CreditCardExpiryDate = "";
            CreditCardCCV = "";
            CreditCardNumber = "";

            Device.BeginInvokeOnMainThread(() =>
            {
                CardCharged?.Invoke(this, new EventArgs());
            });
        }

        /// <summary>
        /// The message is stored before the event is queued, so handlers that run later on the main
        /// thread see it.
        /// </summary>
        private void OnCardChargedFailed(string message)
        {
            OnFinishedLoading();
            PaymentFailedMessage = message;

            Device.BeginInvokeOnMainThread(() =>
            {
                CardChargedFailed?.Invoke(this, new EventArgs());
            });

        }

        private void OnAppointmentReserved()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AppointmentReserved?.Invoke(this, new EventArgs());
            });
        }

        /// <summary>
        /// Shares PaymentFailedMessage with the card-failure path but does not end loading itself;
        /// ReserveAppointment does that after its await.
        /// </summary>
        private void OnAppointmentReserveFail(string message)
        {
            PaymentFailedMessage = message;
            Device.BeginInvokeOnMainThread(() =>
            {
                AppointmentReserveFail?.Invoke(this, new EventArgs());
            });
        }
    }
}
