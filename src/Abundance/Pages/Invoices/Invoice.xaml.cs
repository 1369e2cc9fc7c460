/*
 * Builds a read-only detail page for one invoice. The description, balance and total are bound to
 * the invoice object set as BindingContext, while each line item is drawn once from the invoice's
 * items as a row of title, description and formatted amount. Every text and divider color comes
 * from the module's "invoice_text_color" setting, and the page background comes from
 * "invoice_background_color". When the balance is above zero, a Pay Invoice button opens
 * PayInvoice modally with the same module and invoice.
 */
using System;

using Xamarin.Forms;

using Newtonsoft.Json;
using System.Net.Http;

using Abundance.Models;
using Abundance.Pages;

using CylaNix.Modules.Billing.Models;

namespace Abundance.Pages.Invoices
{
	public class Invoice : ContentPage
	{
		/// <summary>
		/// Kept so the click handler and addHorizonalLine can read the module settings after the
		/// constructor has finished.
		/// </summary>
		private Abundance.Models.Module Module;

		/// <summary>
		/// Held only so it can be passed to PayInvoice when the pay button is clicked.
		/// </summary>
		private Abundance.Models.Invoice CurrentInvoice;

		private Label invoiceDescription = new Label() {
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
			Margin = new Thickness(5, 10)
		};


		private Label invoiceAmount = new Label() {
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
		};


		private Label invoiceTotal = new Label() {
			HorizontalOptions = LayoutOptions.End,
			FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
		};

		public Invoice (Module module, Abundance.Models.Invoice invoice)
		{
			// Must be assigned before any addHorizonalLine call, because that method reads this
			// field rather than the constructor parameter.
			Module = module;
			CurrentInvoice = invoice;

			Title = invoice.title;
			// The bindings below resolve "balance", "total" and "description" against this invoice
			// object.
			BindingContext = invoice;

			invoiceAmount.TextColor = Color.FromHex(module.settings["invoice_text_color"]);
			invoiceDescription.TextColor = Color.FromHex(module.settings["invoice_text_color"]);
			invoiceTotal.TextColor = Color.FromHex(module.settings["invoice_text_color"]);
			BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]);

			// "{0:C}" uses the current culture's currency pattern, so a balance of 12.5 shows as
			// "$12.50" under en-US.
			invoiceAmount.SetBinding(Label.TextProperty, new Binding("balance", stringFormat: "{0:C}"));
			invoiceTotal.SetBinding(Label.TextProperty, new Binding("total", stringFormat: "{0:C}"));
			invoiceDescription.SetBinding(Label.TextProperty, new Binding("description"));

			var content = new StackLayout() {
				Margin = new Thickness(10),

				Children = {
					invoiceDescription,

					new Label() {
						Text = "Balance",
						HorizontalOptions = LayoutOptions.Center,
						FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
						TextColor = Color.FromHex(module.settings["invoice_text_color"])
					},
					invoiceAmount,
					addHorizonalLine()
			}};

			// Item rows get their values once here rather than through bindings, so later changes
			// to the items do not redraw them.
			foreach (InvoiceItem item in invoice.items) {
				content.Children.Add(
						new StackLayout() {
							Orientation = StackOrientation.Horizontal,
							Margin = new Thickness(0, 5),

							Children = {
								new StackLayout {
									HorizontalOptions = LayoutOptions.StartAndExpand,

									Children =
									{
										new Label() {
											Text = item.title,

											HorizontalOptions = LayoutOptions.StartAndExpand,
											FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
											TextColor = Color.FromHex(module.settings["invoice_text_color"])
										},
										new Label() {
											Text = item.description,

											HorizontalOptions = LayoutOptions.StartAndExpand,
											FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
											TextColor = Color.FromHex(module.settings["invoice_text_color"])
										}
									}
								},
								new Label() {
									Text = string.Format("{0:C}", item.total),
									HorizontalOptions = LayoutOptions.End,
									FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
									TextColor = Color.FromHex(module.settings["invoice_text_color"])
								}
							}
						}
					);
			}

			content.Children.Add(addHorizonalLine());
			content.Children.Add(new StackLayout() {
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(0, 5),

					Children = {
						new Label() {
							Text = "Total",
							HorizontalOptions = LayoutOptions.StartAndExpand,
							FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
							TextColor = Color.FromHex(module.settings["invoice_text_color"])
						},
						invoiceTotal
					}
				}
			);

			content.Children.Add(addHorizonalLine());

			// The balance is checked only at construction, so a zero or negative balance leaves
			// the page without a pay button.
			if (invoice.balance > 0) {
				var makePaymentButton = new Button {
					Text = "Pay Invoice",

					BackgroundColor = Color.FromHex(Module.settings["invoice_background_color"]),
					TextColor = Color.FromHex(Module.settings["invoice_text_color"])
				};

				makePaymentButton.Clicked += MakePaymentButton_Clicked;

				content.Children.Add(makePaymentButton);
			}

			Content = content;
		}


		private async void MakePaymentButton_Clicked(object sender, EventArgs e) {
			// The modal page receives the same invoice instance this page is bound to.
			await Navigation.PushModalAsync(new PayInvoice(Module, CurrentInvoice));
		}

		/// <summary>
		/// Each call returns a new 1-unit-high BoxView, because a view can have only one parent and
		/// every divider needs its own instance.
		/// </summary>
		private BoxView addHorizonalLine() {
			return new BoxView { 
				BackgroundColor = Color.FromHex(Module.settings["invoice_text_color"]), 

				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
		}
	}
}
