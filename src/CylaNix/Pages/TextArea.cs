/*
 * Full-height note editor page whose Done button pops it off the navigation stack. Callers set and
 * read Text, and can mark it ReadOnly.
 */
using System;

using Xamarin.Forms;

namespace CylaNix.Pages
{
	
    public class TextArea : ContentPage
    {
		private Editor note;
		
		public string Text {
			get { return note.Text; }
			set { note.Text = value; }
		}
		
		public bool ReadOnly {
			// ReadOnly is the inverse of the editor's IsEnabled, so setting it true disables
			// editing.
			get { return !note.IsEnabled; }
			set { note.IsEnabled = !value; }
		}
		
        public TextArea()
        {
			ToolbarItems.Add(new ToolbarItem("Done", "", async () => {
	            // The page is popped with animation. Callers read Text afterwards, for example
	            // when the page disappears.
	            await Navigation.PopAsync(true); 
	        }, ToolbarItemOrder.Default, 0));
			
			note = new Editor {
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Editor)),
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			Content = new StackLayout {
				Padding = 20,
				Children = {
					note
				}
			};
			
        }

    }

}
