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
		// The view model is built at first appearance; the flags set before then are kept here.
		private bool mineOnly, hideSolved;

		public bool MineOnly
		{
			get { return (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).MineOnly; }
			set { mineOnly = value; if (ViewModel != null) (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).MineOnly = value; }
		}

		public bool HideSolved
		{
			get { return (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).HideSolved; }
			set { hideSolved = value; if (ViewModel != null) (ViewModel as CylaNix.Modules.Ticket.ViewModels.List).HideSolved = value; }
		}

		/// <summary>
		/// Users without the edit-other-tickets capability are limited to their own tickets; solved
		/// tickets are hidden by default for everyone.
		/// </summary>
		public List(string objectType, string capability) : base("ticket", "tickets")
		{
			// The view model does not exist yet; SetupViewModel hands these flags to it.
			if (!Gate.Allows("edit-other-tickets")) {
				MineOnly = true;
			}

			HideSolved = true;
		}

		protected override void SetupViewModel()
		{
			base.SetupViewModel();
			MineOnly = mineOnly;
			HideSolved = hideSolved;
		}

		protected override void SetupPage()
		{
			base.SetupPage();
			// Tapping an item in this list opens the ticket-specific View page.
			ViewScreenType = typeof(CylaNix.Modules.Ticket.Pages.View);
		}
	}
}
