/*
 * Shows the signed-in user's referral totals. Its colours come from the app module whose Slug is
 * "referrals". The page binds to an AbundanceRewards view model. If the user isn't registered yet,
 * a LoginOrRegister view is shown first, and loading waits for its UserLoggedIn event.
 * BeginLoading puts up the logo header with a busy indicator. FinishedLoading replaces that with
 * the logo header and three rows, each a faded background image overlaid with a title and a number
 * badge. The rows bind to view model properties through the BindingContext they inherit from the
 * page.
 */
using System;
using System.Linq;
using Abundance.Models;
using Abundance.ViewModels;
using Abundance.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Abundance.Pages.Referrals
{
    public class Rewards : ContentPage
    {
        private Module Module;
        private AbundanceRewards ViewModel;
        public Rewards()
        {
            // First throws InvalidOperationException when no module has the slug "referrals", so
            // such a module must exist before this page is created.
            Module = AppConfig.Modules.Where(x => x.Slug == "referrals").First();
            ViewModel = new AbundanceRewards();

            this.BindingContext = ViewModel;
            this.SetBinding(Page.TitleProperty, "Title");
            this.SetBinding(Page.IsBusyProperty, "IsLoading");
            this.BackgroundColor = Color.White;
            (Xamarin.Forms.Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex(Module.color);
            (Xamarin.Forms.Application.Current.MainPage as NavigationPage).BarTextColor = Color.FromHex(Module.textColor);
            ViewModel.BeginLoading += ViewModel_BeginLoading;
            ViewModel.FinishedLoading += ViewModel_FinishedLoading;

            // Registered users load right away; otherwise loading waits for the sign-up view to
            // report a login.
            if (AppConfig.IsUserRegistered())
            {
                ViewModel.Load();
            }
            else
            {
                var Signup = new Views.LoginOrRegister(false, false, AppConfig.RegistrationMessage);
                Signup.UserLoggedIn += Signup_UserLoggedIn;
                // The sign-up view stays as the page content until the load's BeginLoading handler
                // replaces it.
                this.Content = Signup;
            }
        }

        void Signup_UserLoggedIn(object sender, EventArgs e)
        {
            ViewModel.Load();
        }

        void ViewModel_FinishedLoading(object sender, EventArgs e)
        {
            var Layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Layout.Children.Add(new LogoHeader());
            // Binding paths resolve against the view model, because the new layout inherits the
            // page's BindingContext once it is set as Content.
            Layout.Children.Add(AddRow("Referrals Submitted", new Binding("ReferralsSubmitted"), new Binding("ReferralsSubmittedImageUri")));
            Layout.Children.Add(AddRow("Referrals Sold", new Binding("ReferralsSold"), new Binding("ReferralsSoldImageUri")));
            // "{0:C0}" formats the reward as currency with no decimal places in the current
            // culture, for example 250 shows as "$250" in en-US.
            Layout.Children.Add(AddRow("Monthly Reward", new Binding("MonthlyReward", stringFormat: "{0:C0}"), new Binding("MonthlyRewardImageUri")));

            this.Content = Layout;

        }

        /// <summary>
        /// Builds one 150-unit-high row as two layers. Both children use the proportional rectangle
        /// (0,0,1,1) with AbsoluteLayoutFlags.All, so each one covers the whole row. The
        /// label-and-badge stack is added second, so it sits on top of the image.
        /// </summary>
        AbsoluteLayout AddRow(string title, Binding labelBinding, Binding imageBinding)
        {
            var badge = new BadgeView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                BadgeSize = 75,
                TextSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                BadgeTextColor = Color.FromHex(Module.textColor),
                BadgeColor = Color.FromHex(Module.color),
                Margin = new Thickness(0,0,10,0)
            };

            // The badge text comes from the row's label binding, for example the
            // ReferralsSubmitted count.
            badge.SetBinding(BadgeView.TextProperty, labelBinding);

            var layout = new AbsoluteLayout() {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 150
            };

            // The image URI is bound rather than fixed, so each row's picture address comes from
            // the view model.
            var uri = new UriImageSource();
            uri.SetBinding(UriImageSource.UriProperty, imageBinding);

            // An opacity of 0.2 fades the picture behind the text. Images are cached for 15 days,
            // and a failed load is retried up to 3 times, 250 ms apart.
            layout.Children.Add(new CachedImage
            {
                VerticalOptions = LayoutOptions.Fill,
                Opacity = 0.2,
                CacheDuration = TimeSpan.FromDays(15),
                RetryCount = 3,
                RetryDelay = 250,
                LoadingDelay = 0,
                LoadingPriority = FFImageLoading.Work.LoadingPriority.Highest,
                Source = uri,
                Aspect = Aspect.AspectFill
            }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            // The title label expands horizontally, which pushes the badge to the right end of the
            // row; the padding is 5 units at the sides and 30 units at the top and bottom.
            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5,30),
                Children =
                {
                    new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Margin = new Thickness(10,0,0,0),
                        TextColor = Color.FromHex("#972c8a"),
                        Text = title
                    },
                    badge
                }
            }, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            return layout;
        }

        void ViewModel_BeginLoading(object sender, EventArgs e)
        {
                // Each BeginLoading rebuilds the loading screen, replacing whatever content is
                // shown, including the sign-up view.
                SetLoadingContent();
        }

        void SetLoadingContent()
        {
            var Layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Layout.Children.Add(new LogoHeader());

            // The busy indicator uses the module's colours, which stand out against the page's
            // white background.
            var IndicatorView = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
            {
                BackgroundColor = Color.FromHex(Module.color),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex(Module.textColor),
                AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.SingleCircle,
                Title = "Loading...",
                TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Bottom
            };

            Layout.Children.Add(IndicatorView);
            this.Content = Layout;
        }

    }
}
