/*
 * Shows a note's rendered HTML in a web view, with an Edit button that opens EditNote.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Modules.Note.Pages
{
	class ViewNote : ContentPage
	{

		private Models.Note Note;

		public ViewNote(Models.Note note)
		{
			Note = note;
			Title = Note.name;

			WebView webView = new WebView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			HtmlWebViewSource source = new HtmlWebViewSource()
			{
				Html = Note.rendered_content,
			};

			// The source is bound to the note, so a rendered_content change notice swaps in the
			// new HTML. Title is set once only.
			source.BindingContext = Note;
			source.SetBinding(HtmlWebViewSource.HtmlProperty, new Binding("rendered_content"));

			webView.Source = source;

			Content = webView;

			ToolbarItems.Add(new ToolbarItem("Edit", "", async () =>
			{
				var editNote = new EditNote(Note);
				editNote.Disappearing += (object s, EventArgs e) =>
				{
					// Refresh runs whenever the editor page leaves, whether or not changes were
					// saved.
					Note.Refresh();
				};
				await this.Navigation.PushAsync(editNote);
			}));
		}
	}
}
