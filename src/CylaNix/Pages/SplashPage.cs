/*
 * Loading screen shown while the app starts up or waits for login. It shows the branded logo above
 * a gear-style busy indicator and hides the navigation bar. The page background and the
 * indicator's colours are bound to App.Runtime.Branding, so they follow branding changes. The logo
 * starts from the packaged setting and then follows the branding's LogoURL.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Syncfusion.SfBusyIndicator.XForms;

namespace CylaNix.Pages
{
    public class SplashPage : ContentPage
    {
		private CachedImage CRMLogo;
		
        public SplashPage()
        {
			Title="Abundance CRM";
			
			// Hidden so the splash fills the screen even inside the NavigationPage that MainPage
			// wraps it in.
			NavigationPage.SetHasNavigationBar(this, false);
			
			BindingContext = App.Runtime.Branding;
			SetBinding(ContentPage.BackgroundColorProperty, new Binding ("BackgroundColor"));
			
			CRMLogo = new CachedImage { Aspect = Aspect.AspectFit, Source = App.Settings.Logo,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BindingContext = App.Runtime.Branding,
				CacheDuration = TimeSpan.FromDays (30)
			};
			CRMLogo.SetBinding (CachedImage.SourceProperty, "LogoURL");
			
			SfBusyIndicator Busy = new SfBusyIndicator
			{
				AnimationType = AnimationTypes.Gear,
				VerticalOptions = LayoutOptions.End,
				Title = "Loading...",
				TitlePlacement = TitlePlacement.Bottom
			};
			// Matching the page background makes the indicator blend in. Its text uses the
			// branding's primary colour.
			Busy.SetBinding (ContentPage.BackgroundColorProperty, new Binding ("BackgroundColor"));
			Busy.SetBinding (SfBusyIndicator.TextColorProperty, new Binding ("PrimaryColor"));
			
			Content = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center,
				Children = {
					CRMLogo,
					Busy
				}
			};
			
        }

    }
}
