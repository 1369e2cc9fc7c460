/*
 * Handles paying one invoice by card: it validates the entered details, gets a Stripe token, then
 * posts that token to the server for the selected invoice. On a successful payment, the card
 * fields are cleared, the invoice's balance is updated from the server's copy and CardCharged is
 * raised. On a failure, a message goes into PaymentFailedMessage and CardChargedFailed is raised;
 * both events are raised on the main thread. SelectedInvoice has to be set before ChargeCard,
 * since the request path uses its id.
 */
using System;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using PostRequest = Abundance.Network.PostRequest;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;
using Stripe;
using Xamarin.Forms;

namespace Abundance.ViewModels
{
    class PayInvoice : Base
    {
        private Invoice selectedInvoice;
        /// <summary>
        /// Selected invoice object
        /// </summary>
        public Invoice SelectedInvoice
        {
            get
            {
                return selectedInvoice;
            }
            set
            {
                selectedInvoice = value;

                this.OnPropertyChanged("SelectedInvoice");
            }
        }

        private Color textColor;
        /// <summary>
        /// Text color for the invoice payment page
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

        /// <summary>
        /// Set by OnCardChargedFailed just before CardChargedFailed is queued, for handlers to
        /// show.
        /// </summary>
        public string PaymentFailedMessage { get; set; }

        private Module Module;

        /// <summary>
        /// Constructor to initalize certain attributes
        /// </summary>
        public PayInvoice(Module module)
        {
            this.Module = module;
            // This page reads its own invoice_ color keys rather than the shared text_color and
            // background_color.
            TextColor = Color.FromHex(Module.settings["invoice_text_color"]);
            BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]);
        }

        public event EventHandler CardCharged;
        public event EventHandler CardChargedFailed;

        /// <summary>
        /// Returns false for problems found before the server call (missing fields, a bad expiry, a
        /// Stripe error) and true once the payment request has been made; the charge result itself
        /// arrives by event.
        /// </summary>
        public async Task<bool> ChargeCard()
        {
            OnBeginLoading();

            // Each failure below calls OnCardChargedFailed, which ends the loading state started
            // above.
            if (String.IsNullOrEmpty(CreditCardNumber) || String.IsNullOrEmpty(CreditCardExpiryDate) || String.IsNullOrEmpty(CreditCardCCV))
            {
                OnCardChargedFailed("Please enter all payment information");
                return false;
            }

            // The key is set on Stripe's static configuration, so it carries over to later Stripe
            // calls.
            StripeConfiguration.SetApiKey(Module.settings["stripe_public_key"]);

            // Expects MM/YYYY. A one-digit month or a year under four digits fails the length
            // check, and with extra slashes only the first two parts are read.
            var cardExpirationDate = CreditCardExpiryDate.Split('/');
            if (cardExpirationDate.Length < 2)
            {
                OnCardChargedFailed("Unable to parse expiration date.");
                return false;
            }

            if (cardExpirationDate[0].Length < 2 || cardExpirationDate[1].Length < 4)
            {
                OnCardChargedFailed("Expiration date not in the correct format: MM/YYYY");
                return false;
            }

            int expirationMonth;
            int expirationYear;

            // Parts that pass the length checks but aren't numbers, such as "ab/cdef", are stopped
            // here.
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

            // The card details are sent to Stripe only; the server gets the resulting token Id.
            var tokenService = new StripeTokenService();
            StripeToken stripeToken;
            try
            {
                stripeToken = await tokenService.CreateAsync(tokenOptions);
            }
            catch (Exception e)
            {
                OnCardChargedFailed(e.Message);
                return false;
            }

            await Task.Run(() =>
            {
                // The invoice id goes in the path, and the payment token and user token go in the
                // body.
                using (PostRequest postRequest = new PostRequest("/api/v2/mobile/abundance/invoices/" + SelectedInvoice.id + "/take-payment", "payment-token=" + stripeToken.Id + "&user-token=" + AppConfig.UserToken, false))
                {
                    postRequest.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        // CardCharged is queued before the body is parsed. Only the balance is
                        // then copied, through the field onto the existing object, so
                        // SelectedInvoice raises no change notification here.
                        OnCardCharged();
                        Invoice updatedInvoice = JsonConvert.DeserializeObject<Invoice>(e.Data);
                        selectedInvoice.balance = updatedInvoice.balance;
                    };

                    postRequest.HTTPError += delegate (object sender, HTTPErrorEventArgs e)
                    {
                        OnCardChargedFailed(e.Message);
                    };

                    postRequest.ExpectsJSONResponse = true;

                    postRequest.SendRequest();
                }
            });

            // True here only means the token was created and the payment request was made.
            return true;
        }

        /// <summary>
        /// Ends loading, then blanks the card fields through their setters so bound inputs clear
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

        private void OnCardChargedFailed(string message)
        {
            OnFinishedLoading();
            PaymentFailedMessage = message;

            Device.BeginInvokeOnMainThread(() =>
            {
                CardChargedFailed?.Invoke(this, new EventArgs());
            });

        }
    }
}
