using System;
using FFImageLoading.Forms;
using CylaNix.App;
using CylaNix.Pages.Object;
using CylaNix.Modules.Ticket.ViewModels;
using CylaNix.Modules.Ticket.Views;
using Xamarin.Forms;

namespace CylaNix.Modules.Ticket.Pages
{
	public class List : CylaNix.Pages.Object.List
	{
		public bool MineOnly
		{
			get { return (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).MineOnly; }
			set { (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).MineOnly = value; }
		}

		public bool HideSolved
		{
			get { return (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).HideSolved; }
			set { (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).HideSolved = value; }
		}

		/// <summary>
		/// Users without the edit-other-tickets capability are limited to their own tickets; solved
		/// tickets are hidden by default for everyone.
		/// </summary>
		public List(string objectType, string capability) : base("ticket", "tickets")
		{
			// This runs after the base constructor, so the cast in MineOnly assumes the ticket
			// list view model already exists by then.
			if (!Gate.Allows("edit-other-tickets")) {
				MineOnly = true;
			}

			HideSolved = true;
		}

		protected override void SetupPage()
		{
			// Tapping an item in this list opens the ticket-specific View page.
			ViewScreenType = typeof(CylaNix.Modules.Ticket.Pages.View);
		}
	}
}
