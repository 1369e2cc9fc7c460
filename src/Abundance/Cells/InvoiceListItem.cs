/*
 * Builds a three-row card for one invoice: a title with the balance, the invoice's own title with
 * its due value, and a description. The constructor binds the text labels to Invoice properties
 * and applies the invoice module's neutral colours. OnBindingContextChanged then recolours the
 * card for the bound invoice's paid state. It also subscribes to that invoice's PropertyChanged,
 * so a later change of is_paid recolours the card again. The boundInvoice and invoiceChanged
 * fields carry that subscription from one binding change to the next so it can be removed.
 */
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Abundance.Models;
using Newtonsoft.Json;

namespace Abundance.Cells
{
	/// <summary>
	/// List row for one invoice; starts in the neutral module colours and takes the paid or unpaid
	/// colours and title of each Invoice bound.
	/// </summary>
	class InvoiceListItem: ContentView
	{
		/// <summary>
		/// The invoice module's settings supply every colour, and each settings key read in this
		/// class must be present.
		/// </summary>
		Module module;
		Label title;
		Label invoiceAmount;
		Label invoiceTitle, paidLabel;
		Label invoiceDue;
		Label invoiceDescription;
		/// <summary>
		/// The invoice whose PropertyChanged currently carries invoiceChanged; null when the
		/// context is not an Invoice.
		/// </summary>
		Invoice boundInvoice;
		/// <summary>
		/// Kept so the same delegate instance can be unsubscribed, since a newly built lambda would
		/// not match the one that was added.
		/// </summary>
		PropertyChangedEventHandler invoiceChanged;

		public InvoiceListItem()
		{
			title = new Label { Text = "Unpaid Invoice", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) };
			invoiceAmount = new Label { HorizontalOptions = LayoutOptions.End, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) };

			invoiceTitle = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
			paidLabel = new Label { Text = "Due: ", HorizontalOptions = LayoutOptions.End, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
			invoiceDue = new Label { HorizontalOptions = LayoutOptions.End, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
			invoiceDescription = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), Margin = new Thickness(5, 10) };

			// First throws if no module has the slug "invoice", so the row cannot be built without
			// that module in AppConfig.Modules.
			module = AppConfig.Modules.Where(x => x.Slug == "invoice").First();
			title.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			invoiceAmount.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			invoiceTitle.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			invoiceDue.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
			invoiceDescription.TextColor = Color.FromHex(module.settings["list_item_text_color"]);

			// These bindings resolve against the Invoice set as BindingContext; balance is
			// formatted as currency, so 12.5 shows as $12.50 under a US English culture.
			invoiceAmount.SetBinding(Label.TextProperty, new Binding("balance", stringFormat: "{0:C}"));
			invoiceTitle.SetBinding(Label.TextProperty, new Binding("title"));
			invoiceDue.SetBinding(Label.TextProperty, new Binding("due"));
			invoiceDescription.SetBinding(Label.TextProperty, new Binding("description"));

			Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex(module.settings["list_item_background_color"]),
				Children = {
					new StackLayout{
						Orientation = StackOrientation.Horizontal,
						Margin = new Thickness(5,10,5,0), 
						Children = { title, invoiceAmount }
					},
					new StackLayout{
						Orientation = StackOrientation.Horizontal,
						Margin = new Thickness(5,0,5,0), 
						Children = { invoiceTitle, paidLabel, invoiceDue }
					},
					invoiceDescription
				}
			};
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The previous invoice's handler is removed, so only the bound invoice restyles the row.
			if (boundInvoice != null)
			{
				// This must run before invoiceChanged is reassigned below, or the reference to the
				// old delegate would be lost.
				boundInvoice.PropertyChanged -= invoiceChanged;
			}
			// A context that is not an Invoice gives null here, which clears boundInvoice and
			// leaves the current colours as they are.
			Invoice invoice = (BindingContext as Invoice);
			boundInvoice = invoice;
			if (invoice == null)
			{
				return;
			}
			// A reused row takes this invoice's colours and title, not the previous one's.
			if (!invoice.is_paid)
			{
				Content.BackgroundColor = Color.FromHex(module.settings["list_item_unpaid_background_color"]);
				title.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
				invoiceAmount.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
				invoiceTitle.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
				paidLabel.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
				invoiceDue.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
				title.Text = "Unpaid Invoice";
			}
			else
			{
				Content.BackgroundColor = Color.FromHex(module.settings["list_item_background_color"]);
				title.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
				invoiceAmount.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
				invoiceTitle.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
				paidLabel.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
				invoiceDue.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
				title.Text = "Paid Invoice";
			}
			// A new handler is built for each binding. It reads the sender, and it repeats the two
			// colour sets above, so any colour change must be made in both places.
			invoiceChanged = (s, e) => 
			{
				// Only an is_paid notification restyles the row; changes to balance, title and the
				// other bound values reach the labels through their bindings.
				if (e.PropertyName == "is_paid")
				{
					// PropertyChanged may be raised off the UI thread, so the restyle is
					// marshalled to the main thread; setting is_paid to true on an unpaid invoice
					// switches the row to the neutral colours and "Paid Invoice".
					Device.BeginInvokeOnMainThread(() =>
					{
						if ((s as Invoice).is_paid)
						{
							Content.BackgroundColor = Color.FromHex(module.settings["list_item_background_color"]);
							title.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
							invoiceAmount.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
							invoiceTitle.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
							paidLabel.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
							invoiceDue.TextColor = Color.FromHex(module.settings["list_item_text_color"]);
							title.Text = "Paid Invoice";
						}
						else
						{
							Content.BackgroundColor = Color.FromHex(module.settings["list_item_unpaid_background_color"]);
							title.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
							invoiceAmount.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
							invoiceTitle.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
							paidLabel.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
							invoiceDue.TextColor = Color.FromHex(module.settings["list_item_unpaid_text_color"]);
							title.Text = "Unpaid Invoice";
						}
					});
				}
			};
			// Subscribed after the initial styling, so the row already shows the current state
			// even if no change is ever raised.
			invoice.PropertyChanged += invoiceChanged;
		}
	}
}
