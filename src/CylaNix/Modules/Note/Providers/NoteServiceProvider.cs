using CylaNix.App;
using CylaNix.Models;

namespace CylaNix.Modules.Note.Providers
{
	/// <summary>
	/// Note module setup: adds the Notes menu entry, which opens the list of notes.
	/// </summary>
	class NoteServiceProvider : CylaNix.Interfaces.IServiceProvider
	{
		public void Boot()
		{
			Runtime.Navigation.AddToMain(new NavigationItem() {
				Label = "Notes",
				Icon = FontAwesome.Pencil,
				Capability = "view-notes",
				Target = new CylaNix.Pages.Object.List("note", "notes")
			});
		}

		public void Register()
		{
		}
	}
}
