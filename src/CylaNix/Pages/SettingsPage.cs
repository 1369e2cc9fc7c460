/*
 * Settings screen holding a single "More" section with a red Logout button. The button asks the
 * runtime auth service to log out, and MainPage listens for LogoutSuccessful to return the app to
 * the splash page and check login again.
 */
using Xamarin.Forms;

namespace CylaNix.Pages
{
    public class SettingsPage : ContentPage
    {
		Button logoutBtn;
		
        public SettingsPage()
        {
			TableRoot tableroot = new TableRoot();
			
			TableSection moreSection = new TableSection("More");
			
			logoutBtn = new Button { Text = "Logout",
				TextColor = Color.FromHex("#d40000"),
				BorderWidth = 1, BorderColor = Color.FromHex("#d40000"),
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.End
			};
			logoutBtn.Clicked += (sender, e) => {
				// The handler only starts the logout. It does no navigation itself.
				App.Runtime.Auth.doLogout();
			};
			
			moreSection.Add (new ViewCell { View = logoutBtn });
			
			tableroot.Add (moreSection);
			
			TableView t = new TableView {
				Root = tableroot,
				Intent = TableIntent.Form,
                HasUnevenRows = true,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			
			StackLayout content = new StackLayout ();
			content.Children.Add (t);

			Content = content;
			
        }

    }

}
