/*
 * The module's top page: a tab view with dashboard, deals and rewards tabs across the top. The
 * deals and rewards tabs raise events asking to redeem, and the page answers by pushing a
 * RedeemDeal or RedeemReward page onto the navigation stack.
 */
using System;
using Xamarin.Forms;

using Syncfusion.XForms.TabView;

using CylaNix.Modules.Abundance.Views;


namespace CylaNix.Modules.Abundance.Pages
{
    public class Dashboard : ContentPage
    {
        SfTabView tabView;

        public Dashboard()
        {
            Title = "Abundance";

            Modules.Abundance.Views.Deals dealsTab = new Modules.Abundance.Views.Deals();
            dealsTab.OpenRedeemDealModal += this.Deals_OpenRedeemDealModal;

            Modules.Abundance.Views.Rewards rewardsTab = new Modules.Abundance.Views.Rewards();
            rewardsTab.OpenRedeemRewardModal += this.Rewards_OpenRedeemRewardModal;

            // The first tab borrows only the Content of a new Views.Dashboard, so that object
            // itself is not placed in the tree.
            tabView = new SfTabView()
            {
                SelectionIndicatorSettings = new SelectionIndicatorSettings() { Position = SelectionIndicatorPosition.Bottom },
                DisplayMode = TabDisplayMode.ImageWithText,
                TabHeaderPosition = TabHeaderPosition.Top,
                Items = new TabItemCollection()
                {
                    new SfTabItem() { Title = "Dashboard", Content = new Modules.Abundance.Views.Dashboard().Content },
                    dealsTab,
                    rewardsTab
                }
            };
            this.Content = tabView;
        }

        private void Rewards_OpenRedeemRewardModal(object sender, EventArgs e)
        {
            RedeemReward modal = new RedeemReward();
            // PushAsync needs this page inside a NavigationPage; its task is not awaited, so the
            // handler returns at once.
            Navigation.PushAsync(modal);
        }

        private void Deals_OpenRedeemDealModal(object sender, EventArgs e)
        {
            RedeemDeal modal = new RedeemDeal();
            Navigation.PushAsync(modal);
        }
    }
}
