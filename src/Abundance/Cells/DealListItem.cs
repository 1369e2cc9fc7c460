/*
 * Renders one deal as a vertical card with a bold title, a description, a rounded image and an
 * expiry line, bound to the deal's title, description, picture.url and expires_at_text. Text and
 * background colors come as hex strings from the "deals" module settings in AppConfig. The image
 * is shown or hidden each time the binding context changes, depending on whether the deal has a
 * picture.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;

namespace Abundance.Cells
{
	class DealListItem: ContentView 
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the module is available when the
		/// labels read their colors; First() throws InvalidOperationException if no module has the
		/// slug "deals".
		/// </summary>
		Models.Module module = AppConfig.Modules.Where(x => x.Slug == "deals").First();
		private CachedImage image;
		/// <summary>
		/// Expects the binding context to be a Models.Deal; the image field already exists here
		/// because the constructor creates it before any context is set.
		/// </summary>
		protected override void OnBindingContextChanged(){
			base.OnBindingContextChanged();

			if ((BindingContext as Models.Deal).picture == null)
			{
					image.IsVisible = false;
			} else {
					image.IsVisible = true;
			}

		}

		public DealListItem ()
		{

			// Decodes at view size, rounds corners with a radius of 10, caches for five minutes
			// and re-measures the layout once the image finishes loading.
			image = new CachedImage {
			  Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness (5),
				HeightRequest = 350,
				DownsampleToViewSize = true,
				InvalidateLayoutAfterLoaded = true,
				CacheDuration = new System.TimeSpan(0,5,0),
				Transformations = new List<FFImageLoading.Work.ITransformation>() {
					new RoundedTransformation(10)
				}
			};

			this.image.SetBinding(CachedImage.SourceProperty, new Binding("picture.url"));

			// Reading a settings key that is not present makes the SortedList indexer throw
			// KeyNotFoundException.
			var deal_title = new Label {
				TextColor = Color.FromHex (module.settings["list_item_text_color"]),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = 14,
				FontAttributes =  FontAttributes.Bold,
				Margin = new Thickness(5, 10)
				};
			deal_title.SetBinding(Label.TextProperty, new Binding("title"));

			var deal_description = new Label {
				TextColor =  Color.FromHex (module.settings["list_item_text_color"]),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FontSize = 12,
				Margin = new Thickness(5)
				};
			deal_description.SetBinding (Label.TextProperty, new Binding ("description"));

			var deal_expires = new Label {
				TextColor = Color.FromHex (module.settings["list_item_text_color"]),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = 10,
				Margin = new Thickness(5)
				};
			deal_expires.SetBinding (Label.TextProperty, new Binding ("expires_at_text"));

			// The order of the Children.Add calls below sets the top-to-bottom order: title,
			// description, image, expiry.
			var front_layout = new StackLayout
			{
			  Orientation = StackOrientation.Vertical,
				HorizontalOptions =  LayoutOptions.FillAndExpand,
				Margin =  new Thickness (5),
				BackgroundColor = Color.FromHex (module.settings["list_item_background_color"])
			};
			  front_layout.Children.Add (deal_title);
			  front_layout.Children.Add (deal_description);
			  front_layout.Children.Add(image);
			  front_layout.Children.Add (deal_expires);

			  Content = front_layout;

		}
	}
}
