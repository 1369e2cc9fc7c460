/*
 * Builds a main-menu tile whose content comes from bindings to the menu item: Text, TextColor,
 * HasBadge, BadgeMessage, BackgroundColor, BackgroundImageUri and, in grid mode, Icon. A cached
 * background image fills an absolute layout, and the label row is laid over it. The core module's
 * menu_layout setting picks the style. With "grid" the tile gets a centred white semi-transparent
 * band with an icon and fixed dark colours. Any other value, or no setting, gives a padded
 * left-aligned row.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading;
using FFImageLoading.Work;
using System.Linq;
using Abundance.Views;
using Abundance.Models;

namespace Abundance.Cells
{
	class MainMenuCell : ContentView
	{
		Label Label;
		BadgeView BadgeLabel;
		public MainMenuCell()
		{
			Label = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness(10,0,0,0)
			};

			BadgeLabel = new BadgeView()
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				BadgeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				TextSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				IsVisible = false,
				Margin = new Thickness(0,0,10,0)
			};

			// The core module's settings decide the layout below; First throws if no module has
			// the slug "core".
			Module module = AppConfig.Modules.Where(x => x.Slug == "core").First();
			Label.SetBinding(Label.TextProperty, new Binding("Text"));
			Label.SetBinding(Label.TextColorProperty, new Binding("TextColor"));


			BadgeLabel.SetBinding(BadgeView.IsVisibleProperty, new Binding("HasBadge"));
			// One way: BadgeView.Text binds two way by default, and its write-back would replace the
			// item's binding to the current user's count, so the badge would stop following it.
			BadgeLabel.SetBinding(BadgeView.TextProperty, new Binding("BadgeMessage", BindingMode.OneWay));

			var layout = new AbsoluteLayout()
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
			};
			layout.SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));

			var backgroundSource = new UriImageSource();
			backgroundSource.SetBinding(UriImageSource.UriProperty, new Binding("BackgroundImageUri"));

			// Both children get the bounds (0, 0, 1, 1) with every flag proportional, so each one
			// covers the whole layout; the image is added first, so the text stack is drawn over
			// it.
			layout.Children.Add(new CachedImage
			{
				Source = backgroundSource,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = 75,
				CacheDuration = TimeSpan.FromDays(15),
				RetryCount = 3,
				RetryDelay = 250,
				LoadingDelay = 0,
				LoadingPriority = LoadingPriority.Highest
			}, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);


			StackLayout stack;
			// ContainsKey guards the lookup, so settings that have no menu_layout fall through to
			// the list style.
			if (module.settings.ContainsKey("menu_layout") && module.settings["menu_layout"] == "grid")
			{
				layout.Margin = new Thickness(2.5);
				Label.HorizontalOptions = LayoutOptions.CenterAndExpand;
				Label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
				Label.Margin = 0;
				Label.TextColor = Color.Black;
				BadgeLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
				BadgeLabel.BadgeColor = Color.DarkGray;
				BadgeLabel.BadgeTextColor = Color.White;

				var icon = new CylaNix.Views.FALabel
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					TextColor = Color.Black
				};
				icon.SetBinding(Label.TextProperty, new Binding("Icon"));

				Thickness margin;
				// The vertical margin sets the space above and below the band: 125 on tablets, and
				// 50 on phones and every other idiom.
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					margin = new Thickness(0, 125);
				}
				else
				{
					margin = new Thickness(0, 50);
				}

				stack = new StackLayout()
				{
					Padding = new Thickness(2.5),
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Opacity = 0.8,
					Margin = margin,
					BackgroundColor = Color.White,
					Children = { icon, Label, BadgeLabel }
				};
			}
			else
			{
				// In the list style, the bound TextColor and the left margin set in the
				// constructor stay in effect.
				stack = new StackLayout()
				{
					Padding = new Thickness(5, 30),
					Orientation = StackOrientation.Horizontal,
					Children = { Label, BadgeLabel }
				};
			}

			layout.Children.Add(stack, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

			Content = layout;
		}
	}
}
