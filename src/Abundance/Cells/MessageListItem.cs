/*
 * Draws one row of the messages list in the colours of the "messages" module, with the title, the
 * "New" marker and the publish time, and restyles itself each time a Message is bound.
 */
using System.Linq;
using Xamarin.Forms;

namespace Abundance.Cells
{
	/// <summary>
	/// Message list row, styled from the "messages" module; an unread message is marked "New"
	/// and its title is bold.
	/// </summary>
	class MessageListItem : ContentView
	{
		/// <summary>
		/// Initialised before the constructor body runs, which reads its colours; First throws if
		/// the config holds no "messages" module.
		/// </summary>
		Models.Module module = AppConfig.Modules.Where(x => x.Slug == "messages").First();
		private Label unread;
		private Label title;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var message = BindingContext as Models.Message;
			// A null or non-Message context counts as read, so the marker hides and the title
			// stays normal weight.
			bool isUnread = message != null && !message.is_read;
			unread.IsVisible = isUnread;
			title.FontAttributes = isUnread ? FontAttributes.Bold : FontAttributes.None;
		}

		public MessageListItem()
		{
			unread = new Label {
				Text = "New",
				TextColor = Color.FromHex(module.textColor),
				BackgroundColor = Color.FromHex(module.color),
				FontSize = 10,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(5, 0)
			};

			title = new Label {
				TextColor = Color.FromHex(module.settings["message_page_text_color"]),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = 14,
				Margin = new Thickness(5, 10, 5, 0)
			};
			title.SetBinding(Label.TextProperty, new Binding("title"));

			var published = new Label {
				TextColor = Color.FromHex(module.settings["message_page_text_color"]),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = 10,
				Margin = new Thickness(5)
			};
			published.SetBinding(Label.TextProperty, new Binding("published_at_text"));

			Content = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex(module.settings["message_page_background_color"]),
				Children = {
					new StackLayout {
						// Title and marker share one row, with the publish time on the line below.
						Orientation = StackOrientation.Horizontal,
						Children = { title, unread }
					},
					published
				}
			};
		}
	}
}
