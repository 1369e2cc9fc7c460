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
		/// <summary>
		/// Subject and description are removed from the generic field list on this page.
		/// </summary>
		public View(Model obj) : base(obj)
		{
			hiddenFields.Add("subject");
			hiddenFields.Add("description");
		}

		#endregion
	}
}
