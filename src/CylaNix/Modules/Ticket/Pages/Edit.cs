/*
 * Ticket edit page built on the generic object edit page, adding "subject" and "description" to
 * its hiddenFields after base setup.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Ticket.Pages
{
	class Edit : CylaNix.Pages.Object.Edit
	{
		protected override void SetupPage()
		{
			base.SetupPage();

			hiddenFields.Add("subject");
			hiddenFields.Add("description");
		}

		public Edit(string object_type, int object_id) : base(object_type, object_id) { }

		/// <summary>
		/// Takes the type and id from an existing model instead of being given them directly.
		/// </summary>
		public Edit(CylaNix.Models.Objects.Model obj) : base(obj.GetObjectType(), obj.id) { }
	}
}
