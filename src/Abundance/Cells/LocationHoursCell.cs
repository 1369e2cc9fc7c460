/*
 * Table cell that shows a caption on the left and a value on the right in one padded horizontal
 * row. Its properties write straight through to the two labels and the row's stack, and the two
 * colour properties are set-only.
 */
using System;
using Xamarin.Forms;

namespace Abundance.Cells
{
	public class LocationHoursCell : ViewCell
	{
		Label Display;
		Label Text;
		StackLayout Stack;
		public Color TextColor
		{
			set
			{
				Display.TextColor = value;
				Text.TextColor = value;
			}
		}
		public Color BackgroundColor
		{
			set
			{
				Stack.BackgroundColor = value;
			}
		}
		public String Label
		{
			get { return Display.Text; }
			set { Display.Text = value; }
		}

		public string Value
		{
			get { return Text.Text; }
			set { Text.Text = value; }
		}

		public LocationHoursCell()
		{
			Display = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
			Text = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
			Stack = new StackLayout()
			{
				Padding = new Thickness(10, 5),
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				Children = { Display, Text }
			};

			View = Stack;
		}
	}
}
