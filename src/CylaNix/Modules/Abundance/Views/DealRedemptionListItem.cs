/*
 * Builds a list row for one deal redemption. It shows the deal's picture, title and description,
 * then a line with reward amount, reward type and creation time, and finally a share notice. Paths
 * prefixed with "deal." read a nested deal object on the bound record, while the other paths read
 * fields of the record itself. Platform colours are applied after the layout is built.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.Abundance.Views
{
	public class DealRedemptionListItem : ContentView
    {
        public DealRedemptionListItem()
        {
            Image image = new Image
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Start,
            };
            
            // Same 100 by 100 fitted picture as the deal row, but read through the nested deal
            // object.
            image.SetBinding(Image.SourceProperty, "deal.picture.url");
            
            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            titleLabel.SetBinding(Label.TextProperty, "deal.title");
            
            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize=12,
            };
            descriptionLabel.SetBinding(Label.TextProperty, "deal.description");
            
            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize=10,
            };

            // The date shows when the redemption record was created, not when the deal expires.
            dateLabel.SetBinding(Label.TextProperty, "created_at_text");

            var rewardAmountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 10,
            };

            rewardAmountLabel.SetBinding(Label.TextProperty, "reward_amount");

            var rewardTypeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 10,
            };

            rewardTypeLabel.SetBinding(Label.TextProperty, "reward_type");

            // The text is fixed and only visibility is bound, so the notice appears only when the
            // record's is_shared is true.
            var shareLabel = new Label
            {
                Text="Share Reward!",
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 10,
            };

            shareLabel.SetBinding(IsVisibleProperty, "is_shared");
            
            // Amount, type and date sit side by side in the inner horizontal stack, between the
            // description and the share notice.
            var verticalStackLayout = new StackLayout
            {
                Children = {
                    titleLabel,
                    descriptionLabel,
                    new StackLayout
                    {
                        Children = 
                        {
                            rewardAmountLabel,
                            rewardTypeLabel,
                            dateLabel,
                        },
                        Orientation = StackOrientation.Horizontal,
                    },
                    shareLabel,
                },
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2),
            };

            var mainLayout = new StackLayout
            {
                Children = { image, verticalStackLayout },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5),
            };

            // On Android only the title, description and date labels are set to black; the reward
            // amount, reward type and share labels keep the default colour.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    mainLayout.BackgroundColor = Color.WhiteSmoke;
                    break;
                case Device.Android:
                    mainLayout.BackgroundColor = Color.WhiteSmoke;
                    titleLabel.TextColor = Color.Black;
                    descriptionLabel.TextColor = Color.Black;
                    dateLabel.TextColor = Color.Black;
                    break;
            }
            
            Content = mainLayout;
        }
    }
}
