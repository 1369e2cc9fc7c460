/*
 * Note detail page built on the shared object view. It adds a toolbar item that opens the rendered
 * note, and it fills in defaults before the base page setup runs.
 */
using CylaNix.Models;
using CylaNix.Modules.Note.Models;
using CylaNix.Pages.Object;
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Note.Pages
{
	public class View : CylaNix.Pages.Object.View
	{
		public View(CylaNix.Models.Objects.Model obj) : base(obj)
		{
		}

		public View(string object_type, int object_id) : base(object_type, object_id)
		{
		}

		/// <summary>
		/// The note's text as it reads, with its own editor, opens from the toolbar.
		/// </summary>
		protected override void SetupForm()
		{
			base.SetupForm();
			ToolbarItems.Add(new ToolbarItem("Note", "", async () => await Navigation.PushAsync(new ViewNote(ViewModel.Object as Models.Note))));
		}

		protected override void SetupPage()
		{

			// The view model type is resolved by full name. GetType gives null when no such type
			// is found, and then setup stops with NotImplementedException.
			if (ViewModelType == null)
			{
				ViewModelType = Type.GetType("CylaNix.Modules.Note.ViewModels.View");
				if (ViewModelType == null)
				{
					throw new NotImplementedException();
				}
			}

			// Defaults the acl to the lowercased name for object_type, before base.SetupPage runs.
			if (String.IsNullOrEmpty(acl))
			{
				acl = App.Runtime.Objects.GetName(object_type, true, true).ToLower();
			}

			base.SetupPage();
		}
	}
}
