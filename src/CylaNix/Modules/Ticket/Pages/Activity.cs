/*
 * Shows the activity history of one ticket as a scrolling column of TicketActivityCell views and
 * lets the user post a reply. The page binds its title to the view model, subscribes to the
 * model's loading events, then starts Load with the ticket id. When FinishedLoading fires, SetupUI
 * appends one cell per activity item. The Reply toolbar item opens CreateActivity modally; when
 * that page disappears, the column is cleared and the activity is loaded again.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using CylaNix.Modules.Ticket.ViewModels;
using CylaNix.Modules.Ticket.Views;

namespace CylaNix.Modules.Ticket.Pages
{
    class Activity:ContentPage
    {
        private StackLayout layout;
        private ViewModels.Activity ViewModel;
        private Models.Ticket Ticket;
        public Activity(Models.Ticket ticket)
        {
            // Store ticket for later
            this.Ticket = ticket;

            this.ViewModel = new ViewModels.Activity();

            this.BindingContext = this.ViewModel;

            this.SetBinding(ContentPage.TitleProperty, new Binding("Title"));

            this.ViewModel.ErrorLoading += (sender, e) =>
            {
                // LoadActivity runs inside Task.Run, so this event can arrive off the main thread;
                // the alert is therefore posted to the main thread before it is shown.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error: " + e.Code.ToString(), e.Message, "Ok");
                });
            };

            this.ViewModel.BeginLoading += (s, e) =>
            {
            };

            this.ViewModel.FinishedLoading += (s, e) =>
            {
                this.SetupUI();
            };

            this.layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            ScrollView scroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = this.layout
            };

            Content = scroll;
            
            this.ToolbarItems.Add(new ToolbarItem("Reply", "", async () =>
            {
                CreateActivity reply = new CreateActivity(this.Ticket);
                
                reply.Disappearing += (s, e) =>
                {
                    // SetupUI only appends cells, so the old ones are removed first; without this,
                    // each reply would show the whole history twice. This runs whether the modal
                    // was closed by Save or by Cancel.
                    this.layout.Children.Clear();
                    this.ViewModel.Load(this.Ticket.id);
                };

                await Navigation.PushModalAsync(reply, true);
            }));

            // Called last so that every handler above is attached before loading starts, since
            // FinishedLoading is what triggers SetupUI.
            this.ViewModel.Load(ticket.id);
        }

        protected void SetupUI()
        {
            // Get the values from the viewmodel
            List<Models.Activity> activity = this.ViewModel.ActivityItems;

            if (activity.Count > 0)
            {
                foreach (Models.Activity a in activity)
                {
                    TicketActivityCell cell = new TicketActivityCell();

                    cell.ActivityType = a.type;
                    cell.CreatedAt = a.created_at_text;
                    cell.CreatedBy = a.data.created_by.name;
                    cell.CreatedByEmail = a.data.created_by.email;
                    cell.Note = a.data.note;

                    this.layout.Children.Add(cell);
                }
            }
        }
    }
}
