/*
 * Lets a user book a selected schedule slot for a module from a modally shown page, with the work
 * done by a view model of the same name and this page only swapping its content on that model's
 * events. When the model says no payment is required, the page shows a busy indicator and starts
 * the reservation once it appears. Otherwise it shows a card form whose Submit button calls
 * ChargeCard, and a successful charge switches the page to the same busy view. AppointmentReserved
 * switches to a confirmation with a Close button. Failure events show an alert, and a reservation
 * failure also closes the page.
 */
using System;
using System.Net.Http;
using Abundance.Models;
using Abundance.ViewModels;
using CylaNix;
using CylaNix.Models;
using CylaNix.Views;
using Xamarin.Forms;
using Stripe;
using Abundance.Views;
using Syncfusion.SfSchedule.XForms;
using Syncfusion.SfBusyIndicator.XForms;

namespace Abundance.Pages.Appointments
{
    /// <summary>
    /// Page presented with PushModalAsync-style navigation: every exit path here (Cancel, Close,
    /// reservation failure) leaves through Navigation.PopModalAsync.
    /// </summary>
    public class NewAppointment : ContentPage
    {
        /// <summary>
        /// Single view model instance for the page's lifetime; it is the BindingContext and the
        /// source of every colour and bound text below.
        /// </summary>
        ViewModels.NewAppointment ViewModel;
        /// <summary>
        /// Guards the Appearing handler so ReserveAppointment is requested at most once per page
        /// instance.
        /// </summary>
        bool reservationStarted;

        /// <summary>
        /// The appointment becomes the model's SelectedAppointment before any binding or branch
        /// runs, so the first values the page reads already reflect it.
        /// </summary>
        public NewAppointment(ScheduleAppointment appointment, Module module)
        {
            // PaymentRequired, read below to choose the layout, is taken from this model built
            // from the module, so the branch is fixed once per page.
            ViewModel = new ViewModels.NewAppointment(module);
            ViewModel.SelectedAppointment = appointment;
            BindingContext = ViewModel;
            // Page title, busy state and background follow the view model; IsLoading drives the
            // page's IsBusy flag.
            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IsBusyProperty, new Binding("IsLoading"));
            SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));

            // Reservation events are wired in the constructor, before Appearing or a successful
            // charge can set off a reservation, so neither outcome is raised with no listener.
            ViewModel.AppointmentReserved += ViewModel_AppointmentReserved;
            ViewModel.AppointmentReserveFail += ViewModel_AppointmentReserveFail;

            // Choosing a branch here means a page is either a free booking that reserves at once
            // or a paid booking that waits for the form; it never switches between the two.
            if (!ViewModel.PaymentRequired)
            {
                // Busy view is in place before the page is shown, so the user sees "Reserving
                // Appointment..." rather than an empty page while the request runs.
                SetReservingContent();
                // Reservation starts on Appearing, not in the constructor, so the alert and
                // PopModalAsync in the failure handler run on a page that is already shown.
                // Appearing can fire again when the page comes back into view; only the first one
                // calls ReserveAppointment.
                Appearing += async (s, e) =>
                {
                    if (reservationStarted)
                        return;
                    // Set before the await, so an Appearing that fires while the call is still
                    // pending also returns early.
                    reservationStarted = true;
                    await ViewModel.ReserveAppointment();
                };
            }
            else
            {
                // Start and end rows echo the chosen slot so the user can check it before paying.
                var startLabel = new Label
                {
                    Text = "Start: ",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = ViewModel.TextColor,
                    Margin = new Thickness(10,0,10,0)
                };
                var startDateLabel = new Label
                {
                    Text = " ",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = ViewModel.TextColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(10,0,10,0)
                };
                // Text comes from SelectedStartDate; the single space is only what the label holds
                // until the binding supplies a value.
                startDateLabel.SetBinding(Label.TextProperty, "SelectedStartDate");
                startDateLabel.BindingContext = ViewModel;
                var endLabel = new Label
                {
                    Text = "End: ",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = ViewModel.TextColor,
                    Margin = new Thickness(10,0,10,0)
                };
                var endDateLabel = new Label
                {
                    Text = " ",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = ViewModel.TextColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(10,0,10,0)
                };
                // Same pattern as the start label, bound to SelectedEndDate.
                endDateLabel.SetBinding(Label.TextProperty, "SelectedEndDate");
                endDateLabel.BindingContext = ViewModel;

                var cardNumberEntry = new Entry
                {
                    BackgroundColor = ViewModel.BackgroundColor,
                    TextColor = ViewModel.TextColor,
                    Placeholder = "Enter your credit card number",
                    PlaceholderColor = ViewModel.TextColor,
                    Margin = new Thickness(10,0,10,0)
                };
                // TwoWay, so each keystroke is written back to the model's CreditCardNumber
                // property; the page keeps no copy of its own.
                cardNumberEntry.SetBinding(Entry.TextProperty, "CreditCardNumber", BindingMode.TwoWay);

                var expiryDateEntry = new Entry
                {
                    BackgroundColor = ViewModel.BackgroundColor,
                    TextColor = ViewModel.TextColor,
                    Placeholder = "Expiration Date",
                    PlaceholderColor = ViewModel.TextColor
                };
                // Expiry text is written back to CreditCardExpiryDate in the same way; no format
                // is enforced on this side.
                expiryDateEntry.SetBinding(Entry.TextProperty, "CreditCardExpiryDate", BindingMode.TwoWay);

                var cvvEntry = new Entry
                {
                    BackgroundColor = ViewModel.BackgroundColor,
                    TextColor = ViewModel.TextColor,
                    Placeholder = "CVV",
                    PlaceholderColor = ViewModel.TextColor
                };
                // Security code goes to the model's CreditCardCCV property.
                cvvEntry.SetBinding(Entry.TextProperty, "CreditCardCCV", BindingMode.TwoWay);

                var makePaymentButton = new Button
                {
                    Text = "Submit Payment",
                    BackgroundColor = ViewModel.BackgroundColor,
                    TextColor = ViewModel.TextColor,
                    Margin = new Thickness(10,0,10,0)
                };

                var cancelButton = new Button
                {
                    Text = "Cancel",
                    BackgroundColor = ViewModel.BackgroundColor,
                    TextColor = ViewModel.TextColor,
                    Margin = new Thickness(10,0,10,0)
                };
                // Cancel closes the page without contacting the model.
                cancelButton.Clicked += async (sender, e) => await Navigation.PopModalAsync();

                // Submit path: both buttons are locked during the await so a second tap cannot
                // start a second charge or close the page mid-charge.
                makePaymentButton.Clicked += async (sender, e) =>
                {
                    makePaymentButton.IsEnabled = false;
                    cancelButton.IsEnabled = false;
                    // Success or failure arrives through CardCharged or CardChargedFailed, handled
                    // below, rather than through this call's result.
                    await ViewModel.ChargeCard();
                    // Buttons are unlocked once ChargeCard returns. If the charge failed, the form
                    // is still shown and the user can retry or cancel. After a success the content
                    // has already been replaced, so these buttons are no longer on screen.
                    makePaymentButton.IsEnabled = true;
                    cancelButton.IsEnabled = true;
                };

                // Paid layout, top to bottom: header, title, slot dates, amount, card entry row,
                // expiry and security-code row, then the Submit and Cancel buttons.
                Content = new StackLayout
                {
                    BackgroundColor = ViewModel.BackgroundColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new LogoHeader(),
                        new Label
                        {
                            Text = "Reserve Appointment",
                            TextColor = ViewModel.TextColor,
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new Thickness(10,0,10,0)
                        },
                        startLabel,
                        startDateLabel,
                        endLabel,
                        endDateLabel,
                        new Label
                        {
                            Text = "Payment Required",
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            TextColor = ViewModel.TextColor,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new Thickness(10,10,10,0)
                        },
                        new Label
                        {
                            Text = "$" + module.settings["payment_amount"],
                            TextColor = ViewModel.TextColor,
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new Thickness(10, 15, 10, 15)
                        },
                        new StackLayout
                        {
                            Children =
                            {
                                new FALabel
                                {
                                    // Lock glyph from the icon font, drawn by FALabel beside the
                                    // "Payment Information" caption.
                                    Text = FontAwesome.LockAlt,
                                    TextColor = ViewModel.TextColor,
                                },
                                new Label
                                {
                                    Text = "Payment Information",
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    TextColor = ViewModel.TextColor,
                                }
                            },
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(10,0,10,0)
                        },
                        cardNumberEntry,

                        new StackLayout
                        {
                            Children =
                            {
                                expiryDateEntry,
                                cvvEntry,
                            },
                            Margin = new Thickness(10, 0, 10, 0),
                            Orientation = StackOrientation.Horizontal
                        },

                        makePaymentButton,
                        cancelButton
                    }
                };

                // Charge events are wired only in the paid branch, since only that branch can call
                // ChargeCard.
                ViewModel.CardCharged += ViewModel_CardCharged;
                ViewModel.CardChargedFailed += ViewModel_CardChargedFailed;
            }
        }

        /// <summary>
        /// Shows the model's PaymentFailedMessage text, and the page closes only after the user
        /// dismisses the alert because the pop is awaited after it.
        /// </summary>
        private async void ViewModel_AppointmentReserveFail(object sender, EventArgs e)
        {
            // The model exposes one message property, and this alert uses it for reservation
            // failures as well.
            await DisplayAlert("Reservation Failed!", ViewModel.PaymentFailedMessage, "Ok");
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Replaces whatever is showing (the busy view in either branch) with the confirmation.
        /// </summary>
        private void ViewModel_AppointmentReserved(object sender, EventArgs e)
        {
            SetReservedContent();
        }

        /// <summary>
        /// Only alerts; the card form stays in place with the entered values still bound, so the
        /// user can correct them and submit again.
        /// </summary>
        private async void ViewModel_CardChargedFailed(object sender, EventArgs e)
        {
            await DisplayAlert("Payment Failed!", ViewModel.PaymentFailedMessage, "Ok");
        }

        /// <summary>
        /// After payment the page shows the same busy view the free path uses; this page itself
        /// does not call ReserveAppointment here.
        /// </summary>
        private void ViewModel_CardCharged(object sender, EventArgs e)
        {
            SetReservingContent();
        }

        /// <summary>
        /// Shared by both branches; each call builds a fresh layout and replaces Content, so
        /// calling it again is harmless.
        /// </summary>
        private void SetReservingContent()
        {
            Content = new StackLayout
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new LogoHeader(),
                    new SfBusyIndicator
                    {
                        Margin = 10,
                        BackgroundColor = ViewModel.BackgroundColor,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = ViewModel.TextColor,
                        AnimationType = AnimationTypes.ZoomingTarget,
                        Title = "Reserving Appointment...",
                        TitlePlacement = TitlePlacement.Bottom
                    }
                }
            };
        }

        /// <summary>
        /// Confirmation view, built only when AppointmentReserved fires; it is the one layout with
        /// a Close button.
        /// </summary>
        private void SetReservedContent()
        {
            var closeButton = new Button
            {
                Text = "Close",
                BackgroundColor = ViewModel.BackgroundColor,
                TextColor = ViewModel.TextColor,
                Margin = new Thickness(10, 0, 10, 0)
            };
            // Close is the normal exit after a successful booking.
            closeButton.Clicked += async (sender, e) => await Navigation.PopModalAsync();

            var startDateLabel = new Label
            {
                Text = " ",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = ViewModel.TextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10,0,10,0)
            };
            // Bound to ReservedStartDate rather than SelectedStartDate, so the confirmation shows
            // whatever times the model reports as reserved.
            startDateLabel.SetBinding(Label.TextProperty, "ReservedStartDate");
            startDateLabel.BindingContext = ViewModel;

            var endDateLabel = new Label
            {
                Text = " ",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = ViewModel.TextColor,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10,0,10,0)
            };
            // End time comes from ReservedEndDate, matching the start label.
            endDateLabel.SetBinding(Label.TextProperty, "ReservedEndDate");
            endDateLabel.BindingContext = ViewModel;

            // Margin 0 keeps the header flush with the page edges; the inner labels carry their
            // own side margins of 10.
            Content = new StackLayout
            {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Children =
                {
                    new LogoHeader(),
                    new Label
                    {
                        Text = "Appointment Reserved!",
                        TextColor = ViewModel.TextColor,
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,0,10,0)
                    },
                    new FALabel
                    {
                        Text = FontAwesome.CheckCircle,
                        FontSize = 50,
                        TextColor = ViewModel.TextColor,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = 10
                    },
                    new Label
                    {
                        Text = "Start: ",
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = ViewModel.TextColor,
                        Margin = new Thickness(10,0,10,0)
                    },
                    startDateLabel,
                    new Label
                    {
                        Text = "End: ",
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = ViewModel.TextColor,
                        Margin = new Thickness(10,0,10,0)
                    },
                    endDateLabel,
                    closeButton
                }
            };
        }
    }
}
