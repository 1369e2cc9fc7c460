using CylaNix.Modules.Note.Models;
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Note.Pages
{
	/// <summary>
	/// Full-screen text editor for the content of one note.
	/// </summary>
	public class EditNote : ContentPage
	{
		private Editor editor;
		private Models.Note Note;
		private EventHandler saved;

		public string Text {
			get { return editor.Text; }
			set { editor.Text = value; }
		}

		public EditNote(Models.Note note)
		{
			this.Note = note;

			this.ToolbarItems.Add(new ToolbarItem("Done", "", async () =>
			{
				// On Yes the page closes only after the save finishes; on No it closes and edits
				// are discarded.
				if (await this.DisplayAlert("Save", "Save Changes?", "Yes", "No"))
				{
					//Set the event handler, in place of one set by an earlier tap.
					this.Note.Saved -= saved;
					saved = async (object sender, EventArgs e) =>
					{
						// The note outlives this page, so the handler comes off when it runs.
						this.Note.Saved -= saved;
						try
						{
							// The page may already be off the stack when Saved fires, and that pop
							// throws ArgumentOutOfRangeException.
							await this.Navigation.PopAsync(true);
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					};
					this.Note.Saved += saved;
					// Content is assigned before Save so the edited text is the text that gets
					// saved.
					this.Note.content = editor.Text;
					this.Note.Save();
				}
				else
				{
					await this.Navigation.PopAsync(true);
				}
			}));

			editor = new Editor();

			editor.VerticalOptions = LayoutOptions.FillAndExpand;

			// Fills the editor from the note; this runs after the toolbar is built but before any
			// tap can happen.
			editor.Text = Note.content;

			StackLayout stackLayout = new StackLayout();
			stackLayout.Padding = 20;
			stackLayout.Children.Add(editor);

			Content = stackLayout;
		}
	}
}
