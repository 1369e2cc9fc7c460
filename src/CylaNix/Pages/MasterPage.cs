/*
 * Builds the slide-out menu: a branded logo above a table of navigation entries that is filled
 * once the runtime reports startup complete. Main navigation items are added first, then secondary
 * ones, and an entry is skipped when it names a capability that App.Gate does not allow. Tapping
 * an entry raises OpenPage carrying that entry's target page, and the hosting page decides how to
 * show it.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

using CylaNix.Models;
using CylaNix.Views;

namespace CylaNix.Pages
{
    public class MasterPage : ContentPage
    {
        /// <summary>
        /// Single section holding every menu row; SetupMenu clears and refills it.
        /// </summary>
        public TableSection navList;
		
		private CachedImage CRMLogo;

        /// <summary>
        /// Raised with the tapped entry's target page; MainPage listens to this to replace its
        /// detail page.
        /// </summary>
        public event EventHandler<OpenPageEventArgs> OpenPage;

        public MasterPage()
        {
			// The initial Source is replaced by the LogoURL binding on the branding object below.
			// Downloaded images are cached for 30 days.
			CRMLogo = new CachedImage { Aspect = Aspect.AspectFit, Source = App.Settings.Logo,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BindingContext = App.Runtime.Branding,
				CacheDuration = TimeSpan.FromDays (30)
			};
			CRMLogo.SetBinding (CachedImage.SourceProperty, "LogoURL");
			
            BindingContext = App.Runtime.Branding;
            this.SetBinding(ContentPage.BackgroundColorProperty, "BackgroundColor");
			
            navList = new TableSection("Menu");
			
			// Top padding of 40 keeps the logo clear of the status bar area.
			Padding = new Thickness(0, 40, 0, 0);
			Icon = "hamburger.png";
			Title = "Menu";
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new ContentView {
                        Content = CRMLogo,
						Padding = 10
                    },
                    new TableView {
                        Root = new TableRoot {
                            navList
                        },
                        BackgroundColor = Color.White,
                        Intent = TableIntent.Menu
                    }
                }
            };
			
			// The menu waits for startup because the navigation items and capabilities come from
			// the runtime.
			App.Runtime.StartupComplete += (sender, e) => {
				SetupMenu();
			};
        }

        private void SetupMenu()
        {
            // Clearing first means a repeated StartupComplete rebuilds the menu instead of adding
            // duplicate rows.
            navList.Clear();
						
			foreach (NavigationItem navi in App.Runtime.Navigation.GetMainNavigationItems()) {
				// An item with a null or empty Capability is always shown. Otherwise it is shown
				// only when App.Gate.Allows approves that capability.
				if(String.IsNullOrEmpty(navi.Capability) || App.Gate.Allows(navi.Capability)) {
					MasterPageItem item = new MasterPageItem
					{
						Text = navi.Label,
	                    Icon = navi.Icon,
	                    Target = navi.Target
					};
					item.Tapped += MenuItem_Tapped;
					navList.Add(item);
				}
			}
			
			foreach (NavigationItem navi in App.Runtime.Navigation.GetSecondaryNavigationItems()) {
				if(String.IsNullOrEmpty(navi.Capability) || App.Gate.Allows(navi.Capability)) {
					MasterPageItem item = new MasterPageItem
					{
						Text = navi.Label,
	                    Icon = navi.Icon,
	                    Target = navi.Target
					};
					item.Tapped += MenuItem_Tapped;
					navList.Add(item);
				}
			}
        }
			
        private void MenuItem_Tapped(object sender, EventArgs e)
        {
            // The sender is the MasterPageItem that this handler was attached to in SetupMenu.
            OnOpenPage((sender as MasterPageItem).Target);
        }

        private void OnOpenPage(Page target)
        {
            OpenPage?.Invoke(this, new OpenPageEventArgs { Target = target });
        }

    }

    public class OpenPageEventArgs : EventArgs
    {
        public Page Target { get; set; }
    }

}
