using CylaNix.App;
using CylaNix.Models;

namespace CylaNix.Modules.Ticket.Providers
{
	/// <summary>
	/// Ticket module setup: adds the Tickets menu entry, which opens the ticket list.
	/// </summary>
	class TicketServiceProvider : CylaNix.Interfaces.IServiceProvider
	{
		public void Boot()
		{
			Runtime.Navigation.AddToMain(new NavigationItem() {
				Label = "Tickets",
				Icon = FontAwesome.Envelope,
				Capability = "view-tickets",
				Target = new CylaNix.Modules.Ticket.Pages.List("ticket", "tickets")
			});
		}

		public void Register()
		{
		}
	}
}
