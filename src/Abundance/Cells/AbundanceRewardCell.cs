/*
 * Builds a row view that lays a label and a badge over a background image, all bound to the
 * binding context's Text, TextColor, HasBadge, BadgeMessage, BackgroundColor and
 * BackgroundImageUri. The image and the text row each fill the whole absolute layout, and the text
 * row is added second so it is drawn over the image.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;


namespace Abundance.Cells
{
	class AbundanceRewardCell : ContentView
	{

		Label Label;
		Views.BadgeView BadgeLabel;
		public AbundanceRewardCell ()
		{
			Label = new Label{
				VerticalOptions = LayoutOptions.Center,
				FontSize = 28,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness (10, 0, 0, 0)
			};

			// Starts hidden; the HasBadge binding below sets its visibility once a binding context
			// arrives.
			BadgeLabel = new Views.BadgeView {
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				BadgeSize = 28,
				TextSize = 20,
				IsVisible = false,
				Margin = new Thickness(0,0,10,0)
			};


			this.Label.SetBinding (Label.TextProperty, new Binding ("Text"));
			this.Label.SetBinding (Label.TextColorProperty, new Binding ("TextColor"));
			this.BadgeLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasBadge"));
			this.BadgeLabel.SetBinding (Views.BadgeView.TextProperty, new Binding ("BadgeMessage"));

			AbsoluteLayout layout = new AbsoluteLayout {
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			layout.SetBinding (AbsoluteLayout.BackgroundColorProperty, new Binding ("BackgroundColor"));

			// The URI source keeps downloaded images cached for five minutes; its Uri is bound on
			// the source object further down rather than on the Image.
			Image image = new Image {
				Source = new UriImageSource{ CachingEnabled = true, CacheValidity = new System.TimeSpan (0, 5, 0) },
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = 75
			};
			image.Source.SetBinding (UriImageSource.UriProperty, new Binding ("BackgroundImageUri"));

			// Proportional bounds of 0,0,1,1 with AbsoluteLayoutFlags.All stretch the image across
			// the full width and height of the layout.
			layout.Children.Add (image, new Rectangle (0f, 0f, 1f, 1f), AbsoluteLayoutFlags.All);

			var textRow = new StackLayout ();
			textRow.Orientation = StackOrientation.Horizontal;
			// Horizontal padding of 5 and vertical padding of 30 keep the label and badge clear of
			// the image edges.
			textRow.Padding = new Thickness (5, 30);


			textRow.Children.Add (Label);
			textRow.Children.Add (BadgeLabel);

			// Added after the image with the same full-size bounds, so the text sits on top of it.
			layout.Children.Add (textRow, new Rectangle (0f, 0f, 1f, 1f), AbsoluteLayoutFlags.All);

			this.Content = layout;

		}
	}
}
