/*
 * Shows a loading indicator until AppConfig reports its configuration, then builds the main menu
 * from AppConfig.Modules. When ConfigLoaded fires, the "core" module supplies loading and menu
 * colors, a registration or login modal may be pushed, and a list of menu items is shown whose
 * taps open the page picked by each module's slug. When loading fails, an error indicator shows
 * for five seconds, the loading view returns, and AppConfig.Load is called again a second later.
 * The Module field holds the "core" module once the handler has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abundance.Cells;
using Abundance.Models;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace Abundance.Pages
{
	public class MainPage : ContentPage
	{
        Models.Module Module;
		public MainPage()
		{
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "GALSAREN";
            // Shown before the handlers are attached, using whatever loading colors AppConfig
            // holds at this point.
            SetLoadingContent();
            // The handler runs each time ConfigLoaded fires, and each run rebuilds the whole menu.
            AppConfig.ConfigLoaded += (sender, e) => {
                Module = AppConfig.Modules.Where(x => x.Slug == "core").First();
                // The loading colors are stored first and the loading view redrawn on the main
                // thread, so it takes the core module's colors during the 300 ms pause.
                AppConfig.LoadingBackgroundColor = Module.settings["loading_background_color"];
                AppConfig.LoadingTextColor = Module.settings["loading_text_color"];
                Device.BeginInvokeOnMainThread(async () => {
                    SetLoadingContent();
                    await Task.Delay(300);
                    // Registration is offered once, since RegistrationOffered is set after the
                    // push; PushModalAsync returns once the page is shown, so the menu below is
                    // built behind the modal.
                    if (AppConfig.AskForRegistration && !AppConfig.RegistrationOffered)
                    {
                        LoginOrRegister register = new LoginOrRegister();
                        await Navigation.PushModalAsync(register);
                        AppConfig.RegistrationOffered = true;
                    }
                    else if (AppConfig.IsUserRegistered())
                    {
                        // A registered user whose token fails validation gets the Login page, and
                        // cancelling it clears UserToken; a valid token only refreshes the current
                        // user.
                        if (!await AppConfig.ValidateToken())
                        {//Show login screen
                            Login login = new Login();
                            login.UserCancelled += async (object s, EventArgs ea) =>
                            {
                                AppConfig.UserToken = "";
                                await Navigation.PopModalAsync();
                            };
                            login.UserLoggedIn += async (object s, EventArgs ea) =>
                            {
                                await Navigation.PopModalAsync();
                            };
                            await Navigation.PushModalAsync(login);
                        }
                        else
                        {
                            await AppConfig.CurrentUser.Refresh();
                        }
                    }

                    BackgroundColor = Color.FromHex(Module.color);


                    var data = new List<MainMenuItem>();
                    var list = new SfListView() {
                        AutoFitMode = AutoFitMode.Height,
                        SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
                        IsStickyHeader = true,
                        IsStickyFooter = true,
                        HeaderTemplate = new DataTemplate(() => {
                            return new Views.LogoHeader();
                        }),
                        ItemTemplate = new DataTemplate(() => {
                            return new MainMenuCell();
                        })
                    };

                    // With menu_layout set to "grid" items are laid out two per row; a missing key
                    // or any other value keeps the single-column list.
                    if (Module.settings.ContainsKey("menu_layout") && Module.settings["menu_layout"] == "grid")
                    {
                        list.LayoutManager = new GridLayout()
                        {
                            SpanCount = 2
                        };
                    }
                    // The loop variable shadows the Module field, so inside the loop Module is
                    // each listed module and after it the "core" module again; each footer lambda
                    // captures its own iteration's module.
                    foreach (Module Module in AppConfig.Modules)
                    {
                        if (Module.Slug == "core" || Module.Slug == "users")
                        {//Do not show these modules
                            continue;
                        }
                        // Each "social" module replaces the footer template, so with more than one
                        // the last wins.
                        if (Module.Slug == "social")
                        {//Put social buttons in the footer
                            list.FooterTemplate = new DataTemplate(() => {
                                    return new Views.SocialButtons(Module);
                            });
                        }
                        else
                        {
                            MainMenuItem menuItem = new MainMenuItem()
                            {
                                Text = Module.name,
                                TextColor = Color.FromHex(Module.textColor),
                                BackgroundColor = Color.FromHex(Module.color),
                                Module = Module
                            };
                            // Messages and invoice items show a badge bound to a count string on
                            // CurrentUser.
                            if (Module.Slug == "messages")
                            {
                                menuItem.HasBadge = true;
                                menuItem.SetBinding(MainMenuItem.BadgeMessageProperty, new Binding("unread_notification_count_string", source: AppConfig.CurrentUser));
                            }
                            if (Module.Slug == "invoice")
                            {
                                menuItem.HasBadge = true;
                                menuItem.SetBinding(MainMenuItem.BadgeMessageProperty, new Binding("unpaid_invoice_count_string", source: AppConfig.CurrentUser));
                            }
                            data.Add(menuItem);
                        }
                    }
                    // Settings is always added last and has no module of its own; a Module
                    // carrying only the slug "settings" lets List_ItemTapped route it like the
                    // others.
                    MainMenuItem settings = new MainMenuItem()
                    {
						Text = "Settings",
						TextColor = Color.FromHex(Module.settings["settings_text_color"]),
						BackgroundColor = Color.FromHex(Module.settings["settings_background_color"]),
						Module = new Module() { Slug = "settings" }
                    };
					if (!string.IsNullOrEmpty(Module.settings["settings_background_image"]))
					{
						settings.BackgroundImageUri = new Uri(Module.settings["settings_background_image"]);
					}
                    data.Add(settings);

                    list.ItemsSource = data;
                    list.ItemTapped += List_ItemTapped;

                    Content = list;
                });
            };
  
            AppConfig.ErrorLoadingConfig += AppConfig_ErrorLoadingConfig;
            
        }

        private void SetLoadingContent() {
            BackgroundColor = Color.FromHex(AppConfig.LoadingBackgroundColor);
            StackLayout layout = new StackLayout() { VerticalOptions = LayoutOptions.Center};
            layout.Children.Add(new SfBusyIndicator()
            {
                BackgroundColor = Color.FromHex(AppConfig.LoadingBackgroundColor),
                TextColor = Color.FromHex(AppConfig.LoadingTextColor),
                AnimationType = AnimationTypes.HorizontalDotsInverted,
                Title = "Loading...",
                TitlePlacement = TitlePlacement.Bottom
            });
            Content = layout;
            return;
        }

        /// <summary>
        /// Error view for 5000 ms, loading view, 1000 ms more, then AppConfig.Load; the view
        /// changes go through BeginInvokeOnMainThread to run on the UI thread.
        /// </summary>
        private async void AppConfig_ErrorLoadingConfig(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                StackLayout layout = new StackLayout() { VerticalOptions = LayoutOptions.Center };
                layout.Children.Add(new SfBusyIndicator()
                {
                    BackgroundColor = Color.FromHex(AppConfig.LoadingBackgroundColor),
                    TextColor = Color.FromHex(AppConfig.LoadingTextColor),
                    AnimationType = AnimationTypes.Error,
                    Title = "Unable to reach the servers.",
                    TitlePlacement = TitlePlacement.Bottom
                });
                Content = layout;
                return;
            });
            await Task.Delay(5000);
            Device.BeginInvokeOnMainThread(() =>
            {
                SetLoadingContent();
            });
            await Task.Delay(1000);
            AppConfig.Load();
        }

        async void List_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData != null)
            {
                Module Module = ((MainMenuItem)e.ItemData).Module;
                bool presentModally = false;
                ContentPage page = null;
                // Each slug maps to one page; an unmatched slug leaves page null and the tap does
                // nothing.
                switch (Module.Slug)
                {
                    case "referrals":
                            page = new Referrals.Referrals(Module);
                        break;
                    case "abundance_rewards":
                        page = new Referrals.Rewards();
                        break;
                    case "contact":
                        page = new Abundance.Pages.Contact(Module);
                        break;
                    case "locations":
                        page = new Locations.Locations(Module);
                        break;
                    case "deals":
                        page = new Deals.Deals(Module);
                        break;
                    case "rewards":
                        page = new Rewards.Rewards(Module);
                        break;
                    case "messages":
                        page = new Messages.Messages(Module);
                        break;
                    case "appointments":
                        page = new Appointments.Appointments(Module);
                        break;
                    case "reviews":
                        page = new Reviews.Reviews(Module);
                        break;
                    case "invoice":
                        page = new Invoices.Invoices(Module);
                        break;
					case "settings":
						presentModally = true;
                        page = new Pages.Settings();
						break;
                    case "demo":
						presentModally = true;
                        page = new DemoSelector();
                        break;
                }
                if (page != null)
                {
                    // Ordinary pages are pushed without animation, while settings and demo open
                    // modally; DemoSelector closes itself with PopModalAsync.
                    if (!presentModally)
                    {
                        await Navigation.PushAsync(page, false);
                    }
                    else
                    {
                        await Navigation.PushModalAsync(page);
                    }
                }
            }
        }
    }
}
