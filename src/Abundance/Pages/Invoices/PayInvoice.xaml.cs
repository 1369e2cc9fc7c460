/*
 * Collects card details for paying one invoice and hands the charge to the PayInvoice view model,
 * which serves as this modal page's BindingContext. The three entries are two-way bound to the
 * view model's card number, expiry date and CVV properties. The heading amount is bound to the
 * selected invoice's balance. Submitting calls ChargeCard, and the view model then reports the
 * result through its CardCharged and CardChargedFailed events, which either close the modal or
 * show an alert. Cancel closes the modal without charging.
 */
using System;

using Xamarin.Forms;

using Abundance.ViewModels;

namespace Abundance.Pages.Invoices
{
	public class PayInvoice : ContentPage
	{
		/// <summary>
		/// Read while building the view, for its color settings.
		/// </summary>
		private Models.Module Module;

		private ViewModels.PayInvoice ViewModel;

		public PayInvoice (Models.Module module, Models.Invoice invoice)
		{
			Module = module;

			Title = invoice.title;

			// The invoice is set in the initializer, so it is already in place when the page's
			// bindings attach.
			ViewModel = new ViewModels.PayInvoice(module) {
				SelectedInvoice = invoice
			};

			BindingContext = ViewModel;

			// Check to see if the progress bar has to show.
			SetBinding(Page.IsBusyProperty, new Binding("IsLoading"));

			var creditCardNumberEntry = new Entry {
				BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Placeholder = "Enter your credit card number",
				PlaceholderColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Margin = new Thickness(10, 0)
			};

			// With TwoWay, whatever the user types is written back into CreditCardNumber on the
			// view model.
			creditCardNumberEntry.SetBinding(Entry.TextProperty, new Binding("CreditCardNumber", BindingMode.TwoWay));

			var expirationDateEntry = new Entry {
				BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Placeholder = "Expiration Date",
				PlaceholderColor = Color.FromHex(Module.settings["invoice_text_color"])
			};

			expirationDateEntry.SetBinding(Entry.TextProperty, new Binding("CreditCardExpiryDate", BindingMode.TwoWay));

			var creditCCVEntry = new Entry {
				BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Placeholder = "CVV",
				PlaceholderColor = Color.FromHex(Module.settings["invoice_text_color"])
			};

			creditCCVEntry.SetBinding(Entry.TextProperty, new Binding("CreditCardCCV", BindingMode.TwoWay));

			var makePaymentButton = new Button {
				Text = "Submit Payment",

				BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Margin = new Thickness(10, 0)
			};

			var cancelButton = new Button {
				Text = "Cancel",

				BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				Margin = new Thickness(10, 0)
			};

			// Closes this page, which Invoice pushed with PushModalAsync.
			cancelButton.Clicked += async (s,e) =>
			{
				await Navigation.PopModalAsync();
			};

			// Both buttons stay disabled while ChargeCard is awaited, so the charge cannot be
			// submitted twice and the page cannot be cancelled mid-charge. If ChargeCard throws,
			// the lines that re-enable them are not reached.
			makePaymentButton.Clicked += async (s,e) =>
			{
				makePaymentButton.IsEnabled = false;
				cancelButton.IsEnabled = false;

				await ViewModel.ChargeCard ();

				makePaymentButton.IsEnabled = true;
				cancelButton.IsEnabled = true;
			};

			var invoiceAmountLabel = new Label {
				TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(10, 25, 10, 25)
			};

			// The path goes through the view model's SelectedInvoice to the invoice's balance and
			// is formatted as currency, so 40 shows as "$40.00" under en-US.
			invoiceAmountLabel.SetBinding(Label.TextProperty, new Binding("SelectedInvoice.balance", stringFormat: "{0:C}"));

			this.BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]);

			Content = new StackLayout() {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Views.LogoHeader(),

					new Label() {
						Text = "Pay Invoice",
						TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
						FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
						HorizontalTextAlignment = TextAlignment.Center,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Margin=new Thickness(10,0)
					},

					invoiceAmountLabel,

					new StackLayout() {
						Margin=new Thickness(10, 0),
						Orientation = StackOrientation.Horizontal,
						Children = {
							new CylaNix.Views.FALabel() { 
							    Text = CylaNix.FontAwesome.LockAlt,
							    TextColor = Color.FromHex(Module.settings["invoice_text_color"])
							},

							new Label() {
								Text = "Payment Information",
								TextColor = Color.FromHex(Module.settings["invoice_text_color"]),
								HorizontalOptions = LayoutOptions.FillAndExpand
							}
						}
					},

					creditCardNumberEntry,

					new StackLayout() {
						Margin=new Thickness(10, 0),
						Orientation = StackOrientation.Horizontal,
						Children = {
							expirationDateEntry, creditCCVEntry
						}
					},

					makePaymentButton,
					cancelButton
			}};

			// Subscribed after the view is built. These two handlers are the only way the outcome
			// of ChargeCard reaches this page.
			ViewModel.CardCharged += ViewModel_CardCharged;
			ViewModel.CardChargedFailed += ViewModel_CardChargedFailed;
		}

		async void ViewModel_CardChargedFailed(object sender, EventArgs e) {
			// The alert text is PaymentFailedMessage, read when the failure event arrives. The
			// page stays open, so the user can edit the details and submit again.
			await DisplayAlert("Payment Failed!", ViewModel.PaymentFailedMessage, "Ok");
		}

		/// <summary>
		/// Closing the modal returns the user to the Invoice page beneath it.
		/// </summary>
		async void ViewModel_CardCharged(object sender, EventArgs e) {
			// Go back to the prior page since the payment is done.
			await Navigation.PopModalAsync();
		}
	}
}
