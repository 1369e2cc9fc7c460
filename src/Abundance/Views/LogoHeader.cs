using System;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace Abundance.Views
{
    /// <summary>
    /// The business logo from the config's branding ("logo" group, "url" key); empty when the
    /// config names none.
    /// </summary>
    public class LogoHeader : ContentView
    {
        public LogoHeader()
        {
            Padding = new Thickness(10);
            if (AppConfig.Branding.ContainsKey("logo") && AppConfig.Branding["logo"].ContainsKey("url") && !string.IsNullOrEmpty(AppConfig.Branding["logo"]["url"]))
            {
                Content = new CachedImage
                {
                    Source = new UriImageSource { Uri = new Uri(AppConfig.Branding["logo"]["url"]) },
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CacheDuration = TimeSpan.FromDays(15)
                };
            }
        }
    }
}
