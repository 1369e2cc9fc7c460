/*
 * Builds a contact page for a module with a logo, phone and email buttons side by side, and a web
 * button below, all colored from the module's settings. Each button logs its tap through
 * LogActivity and then hands off to the device: the dialer or a tel: URI for phone, a mailto: URI
 * for email, and the module's "web" setting for the browser. The phone number and email address
 * come from the current user's custom data, while labels, images and the website come from the
 * module.
 */
using System;
using Xamarin.Forms;
using Abundance.Views.Contact;
using Abundance.Network;
using CylaNix;
using Plugin.Messaging;
using Abundance.Models;
using System.Threading.Tasks;
using CylaNix.Network;
using System.Collections.Generic;
using System.Linq;

namespace Abundance.Pages
{
	using PostRequest = Abundance.Network.PostRequest;
	public class Contact : ContentPage
	{
		public Contact(Module Module)
		{
			Title = "Contact";
			// The page background comes from the module, but the bar colors are set on the app's
			// main page, cast to NavigationPage, so they change the bar for the whole navigation
			// stack.
			BackgroundColor = Color.FromHex(Module.settings ["background_color"]);
			((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
			((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);

			//Logo/Image
			//Button/List for Phone // Phone Image from settings
			//Button/List for Email
			//Button/List for Website

			StackLayout layout = new StackLayout() { VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions=LayoutOptions.CenterAndExpand};
			layout.Children.Add(new Views.LogoHeader());

			IconButton phone = new IconButton(Module.settings["phone_image"], Module.settings["phone_label"], FontAwesome.Phone, Module);
			phone.Tapped += (object sender, EventArgs e) =>
			{
				// LogActivity is not awaited, so the call or URI opens without waiting for the log
				// request.
				LogActivity("phone");
				// If HasCustomData is true the number is read from profile.custom_data, otherwise
				// from the user's own custom_data; all non-digits are then dropped, so "(555)
				// 123-4567" becomes "5551234567".
				string phoneNumber = new String((AppConfig.CurrentUser.HasCustomData("custom_call-phone") ? AppConfig.CurrentUser.profile.custom_data["custom_call-phone"] : AppConfig.CurrentUser.custom_data["custom_call-phone"]).Where(Char.IsDigit).ToArray());
				if (CrossMessaging.Current.PhoneDialer.CanMakePhoneCall)
					CrossMessaging.Current.PhoneDialer.MakePhoneCall(phoneNumber);
				else
					Device.OpenUri(new Uri("tel:" + phoneNumber));
				
			};

			IconButton email = new IconButton(Module.settings["email_image"], Module.settings["email_label"], FontAwesome.Envelope, Module);
			email.Tapped += (object sender, EventArgs e) => 
			{
				LogActivity("email");
				Device.OpenUri(new Uri("mailto:" + (AppConfig.CurrentUser.HasCustomData("custom_email-email") ? AppConfig.CurrentUser.profile.custom_data["custom_email-email"] : AppConfig.CurrentUser.custom_data["custom_email-email"])));			
			};

			IconButton web = new IconButton(Module.settings["web_image"], Module.settings["web_label"], FontAwesome.Browser, Module);
			web.HorizontalOptions = LayoutOptions.CenterAndExpand;
			web.Tapped += (object sender, EventArgs e) => 
			{
				LogActivity("web");
				Device.OpenUri(new Uri(Module.settings["web"]));
			};

			// Two star-sized columns split the width equally between phone (column 0) and email
			// (column 1) in one auto-height row.
			Grid grid = new Grid()
			{
				RowDefinitions = new RowDefinitionCollection()
				{
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions = new ColumnDefinitionCollection()
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				Children =
				{
					{ phone, 0, 0 },
					{ email, 1, 0 }
				}
			};

			layout.Children.Add(grid);
			layout.Children.Add(web);

			Content = new ScrollView()
			{
				Content = layout
			};
		}

		/// <summary>
		/// Sends the log POST on a thread-pool thread and disposes the request when done, with the
		/// type appended to the path and the user token as the body; being async void, callers
		/// cannot await it.
		/// </summary>
		protected async void LogActivity(string type)
		{
            await Task.Run(() =>
            {
                using (PostRequest post = new PostRequest("/api/v2/mobile/abundance/contact/log-action/" + type, "user-token=" + AppConfig.UserToken))
                {
                    post.SendRequest();
                }
            });
		}
	}
}
