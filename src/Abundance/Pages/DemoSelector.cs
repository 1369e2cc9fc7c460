/*
 * Offers a modal menu that switches the app to one of six numbered demo hosts, resets it to the
 * default settings, or cancels. Switching resets app settings and the current user but carries the
 * install GUID and notification token over, closes the modal, and then restarts the app through
 * AppConfig.OnRestartApp.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace Abundance.Pages
{
    public class DemoSelector : ContentPage
    {
        public DemoSelector()
        {
            BackgroundColor = Color.White;
            var section = new TableSection("Switch Demos");
            // Maps demo numbers to display names; a number with no entry would show as "Demo N",
            // though all six keys from 1 to 6 are filled here.
            SortedList<int, string> titles = new SortedList<int, string>();
            titles.Add(1, "Contractor Demo");
            titles.Add(2, "Landscape Demo");
            titles.Add(3, "Restaurant Demo");
            titles.Add(4, "Salon Demo");
            titles.Add(5, "Smoke/Vape Shop Demo");
            titles.Add(6, "Demo 6");

            for (int x = 1; x <= 6; x++)
            {
                // demo is declared inside the loop, so each cell's handler keeps its own number
                // rather than the last one.
                string demo = x.ToString();
                string title = "Demo " + demo;
                if (titles.ContainsKey(x))
                {
                    title = titles[x];
                }
                var cell = new TextCell() { Text = title, TextColor = Color.Black };
                cell.Tapped += async (object s, EventArgs e) =>
                {
                    // InstallGUID and NotificationToken are saved before the reset and written
                    // back after it, so they survive ResetAppSettings and CurrentUser.Reset.
                    string installid = AppConfig.InstallGUID;
                    string notification = AppConfig.NotificationToken;
                    AppConfig.ResetAppSettings();
                    AppConfig.CurrentUser.Reset();
                    AppConfig.NotificationToken = notification;
                    AppConfig.InstallGUID = installid;
                    // The host is built from the cell's number, so the third cell sets a URL
                    // beginning with "demo3".
                    AppConfig.URL = "demo" + demo + ".apphost.example";
                    await this.Navigation.PopModalAsync();
                    AppConfig.OnRestartApp();
                };
                section.Add(cell);
            }

            // Does the same reset as a demo cell but leaves AppConfig.URL as the reset left it.
            var defaultCell = new TextCell() { Text = "Default", TextColor = Color.Black};
            defaultCell.Tapped += async (object s, EventArgs e) =>
            {
                string installid = AppConfig.InstallGUID;
                string notification = AppConfig.NotificationToken;
                AppConfig.ResetAppSettings();
                AppConfig.CurrentUser.Reset();
                AppConfig.NotificationToken = notification;
                AppConfig.InstallGUID = installid;
                await this.Navigation.PopModalAsync();
                AppConfig.OnRestartApp();
            };

            section.Add(defaultCell);

            var cancel = new TextCell() { Text = "Cancel", TextColor = Color.Black};
            cancel.Tapped += async (object s, EventArgs e) =>
            {
                await this.Navigation.PopModalAsync();
            };

            section.Add(cancel);

            var table = new TableView() { VerticalOptions = LayoutOptions.FillAndExpand, Root = new TableRoot() { section }, Intent = TableIntent.Menu};
            Content = table;
        }
    }
}
