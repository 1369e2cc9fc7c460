/*
 * Builds a list row for one deal: a 100 by 100 picture beside a column of title, description and
 * expiry text. Every value comes from a binding on a snake_case property path, so the row shows
 * whatever object is set as its BindingContext. Colours are applied per platform after the layout
 * is built, and the horizontal stack becomes the content.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.Abundance.Views
{
	class DealListItem : ContentView
    {
        public DealListItem()
        {
            Image image = new Image
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Start,
            };
            
            // Nested path: the bound object has to expose a picture member that in turn has a url.
            image.SetBinding(Image.SourceProperty, "picture.url");
            
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            titleLabel.SetBinding(Label.TextProperty, "title");
            
            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize=12,
            };
            descriptionLabel.SetBinding(Label.TextProperty, "description");
            
            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize=10,
            };
            // Binds a preformatted text field rather than a date value, so no converter or string
            // format is needed here.
            dateLabel.SetBinding(Label.TextProperty, "expires_at_text");
            
            var verticalStackLayout = new StackLayout
            {
                Children = { titleLabel, descriptionLabel, dateLabel },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2),
            };
            
            // The picture is placed left of the text column, and the column expands to take the
            // remaining width.
            var horizontalStackLayout = new StackLayout
            {
                Children = { image, verticalStackLayout },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5),
            };

            // iOS and Android both get a WhiteSmoke background, and Android also forces black text
            // on all three labels. Other platforms match neither case and keep the default
            // colours.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    horizontalStackLayout.BackgroundColor = Color.WhiteSmoke;
                    break;
                case Device.Android:
                    horizontalStackLayout.BackgroundColor = Color.WhiteSmoke;
                    titleLabel.TextColor = Color.Black;
                    descriptionLabel.TextColor = Color.Black;
                    dateLabel.TextColor = Color.Black;
                    break;
            }
            
            Content = horizontalStackLayout;
        }
    }
}
