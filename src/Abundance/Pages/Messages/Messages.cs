/*
 * Builds a page that shows the view model's message list in a Syncfusion list wrapped in a
 * pull-to-refresh control, and reloads it through the view model's Load. The view model is both
 * binding context and item source, so title, busy state and rows all follow it. Whenever it raises
 * FinishedLoading, or a pushed detail page disappears, the list re-measures its rows. The pull
 * gesture and the static reload event share one handler.
 */
using System;
using Xamarin.Forms;
using Abundance.Models;
using Abundance.Cells;
using Abundance.ViewModels;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;

namespace Abundance.Pages.Messages
{
    /// <summary>
    /// Message list page with pull-to-refresh; loads on every appearance and when
    /// AppConfig.ReloadMessages is raised while it is shown.
    /// </summary>
    public class Messages : ContentPage
    {
        SfPullToRefresh refresh;
        SfListView listView;

        Abundance.ViewModels.Messages ViewModel;

        /// <summary>
        /// The module's colors are hex strings passed to Color.FromHex, and MainPage is cast to
        /// NavigationPage, so building this page outside a NavigationPage throws
        /// InvalidCastException.
        /// </summary>
        public Messages(Module Module)
        {
            ViewModel = new Abundance.ViewModels.Messages();

            BindingContext = ViewModel;
            SetBinding(Page.TitleProperty, new Binding("Title"));
            SetBinding(Page.IsBusyProperty, new Binding("IsLoading"));

            //Set Header Colors
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);

            //Setup List
            listView = new SfListView
            {
                AutoFitMode = AutoFitMode.Height,
                BackgroundColor = Color.FromHex(Module.settings["list_background_color"]),
                ItemSpacing = new Thickness(0, 0, 0, 1d),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                ItemsSource = ViewModel.MessageList,
            };
            // This binding resolves against the view model once the list inherits the page's
            // binding context as Content.
            listView.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoading"));
            listView.ItemTapped += ListView_ItemTapped;
            listView.ItemTemplate = new DataTemplate(typeof(MessageListItem));

            refresh = new SfPullToRefresh()
            {
                PullingThreshold = 150,
                ProgressStrokeWidth = 5,
                ProgressBackgroundColor = Color.FromHex(Module.color),
                ProgressStrokeColor = Color.FromHex(Module.textColor),
                RefreshContentWidth = 40,
                RefreshContentHeight = 40,
                RefreshContentThreshold = 20,
                IsRefreshing = false,
                TransitionMode = TransitionType.Push,
                PullableContent = listView
            };

            refresh.Refreshing += Refresh_Refreshing;

            Content = refresh;

            ViewModel.FinishedLoading += ViewModel_FinishedLoading;

            // The static event holds the page only while it is shown, so closed pages are not kept
            // alive; on appearing the page loads anyway.
            Appearing += (s, e) => AppConfig.ReloadMessages += Refresh_Refreshing;
            Disappearing += (s, e) => AppConfig.ReloadMessages -= Refresh_Refreshing;
            // Because this handler also loads on every appearance, a reload event missed while the
            // page was hidden loses nothing.
            this.Appearing += Messages_Appearing;
        }

        async void Messages_Appearing(object sender, EventArgs e)
        {
            await ViewModel.Load();
        }

        void ViewModel_FinishedLoading(object sender, EventArgs e)
        {
            // With AutoFitMode.Height, rows are sized from their content, so new data needs a
            // re-measure.
            listView.ForceUpdateItemSize();
        }

        async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The `as` cast yields null for an item that is not a Message, and that null is passed
            // to the detail page.
            var message = (e.ItemData as Abundance.Models.Message);
            // The selection is cleared at once, so no row stays highlighted when the user comes
            // back.
            listView.SelectedItem = null;

            //Open Message Detail
            var NextPage = new Message(message);
            NextPage.Disappearing += (s, el) =>
            {
                listView.ForceUpdateItemSize();
            };
            await Navigation.PushAsync(NextPage, false);
        }

        /// <summary>
        /// The spinner is set by hand so it also shows when AppConfig.ReloadMessages starts the
        /// load rather than a pull.
        /// </summary>
        async void Refresh_Refreshing(object sender, EventArgs e)
        {
            refresh.IsRefreshing = true;
            await ViewModel.Load();
            refresh.IsRefreshing = false;
        }
    }
}
