using System.Linq;
using Xamarin.Forms;

namespace Abundance.Cells
{
	/// <summary>
	/// A reply bubble in a message thread, styled from the "messages" module: the business's
	/// replies sit on the left, the member's own on the right.
	/// </summary>
	class MessageReplyListItem : ContentView
	{
		public MessageReplyListItem(LayoutOptions side, Color background, Color text)
		{
			var message = new Label {
				TextColor = text,
				FontSize = 14
			};
			message.SetBinding(Label.TextProperty, new Binding("message"));

			var created = new Label {
				TextColor = text,
				FontSize = 10,
				HorizontalOptions = LayoutOptions.End
			};
			created.SetBinding(Label.TextProperty, new Binding("created_at", stringFormat: "{0:g}", converter: new LocalTimeConverter()));

			Content = new StackLayout {
				HorizontalOptions = side,
				BackgroundColor = background,
				Padding = new Thickness(10, 5),
				Margin = new Thickness(5),
				Children = { message, created }
			};
		}
	}

	/// <summary>
	/// A reply from the business (source_type "user").
	/// </summary>
	class MessageUserReplyListItem : MessageReplyListItem
	{
		public MessageUserReplyListItem() : base(LayoutOptions.Start,
			Color.FromHex(AppConfig.Modules.Where(x => x.Slug == "messages").First().settings["chat_page_entry_background_color"]),
			Color.FromHex(AppConfig.Modules.Where(x => x.Slug == "messages").First().settings["chat_page_entry_text_color"]))
		{
		}
	}

	/// <summary>
	/// A reply from the app member (source_type "abundance_user").
	/// </summary>
	class MessageAbundanceUserReplyListItem : MessageReplyListItem
	{
		public MessageAbundanceUserReplyListItem() : base(LayoutOptions.End,
			Color.FromHex(AppConfig.Modules.Where(x => x.Slug == "messages").First().color),
			Color.FromHex(AppConfig.Modules.Where(x => x.Slug == "messages").First().textColor))
		{
		}
	}

	/// <summary>
	/// Reply times arrive in UTC (or are set from UtcNow); shown in local time.
	/// </summary>
	class LocalTimeConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value is System.DateTime time ? time.ToLocalTime() : value;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
