/*
 * Ticket detail page. Both constructors add subject and description to hiddenFields, and SetupForm
 * adds an Activity toolbar button that opens the ticket's activity page.
 */
using System;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using CylaNix.Modules.Ticket.ViewModels;
using Xamarin.Forms;
using CylaNix.Views;
using CylaNix.Modules.Ticket.Models;

namespace CylaNix.Modules.Ticket.Pages
{
	public class View : CylaNix.Pages.Object.View
	{
		#region Constructors
		public View(Model obj) : base(obj)
		{
			hiddenFields.Add("subject");
			hiddenFields.Add("description");
		}

		/// <summary>
		/// Either constructor may build the page, so both add the same hidden fields.
		/// </summary>
		public View(string object_type, int object_id) : base(object_type, object_id)
		{
			hiddenFields.Add("subject");
			hiddenFields.Add("description");
		}

		#endregion

		/// <summary>
		/// The ticket's activity, where ticket notes are read and added, opens from the toolbar.
		/// </summary>
		protected override void SetupForm()
		{
			base.SetupForm();
			// ViewModel.Object is read when the button is tapped, and the cast gives null when it
			// is not a Ticket.
			ToolbarItems.Add(new ToolbarItem("Activity", "", async () => await Navigation.PushAsync(new Activity(ViewModel.Object as Models.Ticket))));
		}
	}
}
