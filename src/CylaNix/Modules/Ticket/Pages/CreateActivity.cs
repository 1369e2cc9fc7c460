/*
 * Provides a modal form for adding a note to a ticket: public or internal, whether to notify, a
 * new status, and the message text. Save builds a URL-encoded form body by hand from the ticket's
 * current fields and the form values. It posts the body on a background task, shows any exception
 * as an alert, and then closes the modal whether or not the post failed. Cancel closes the modal
 * without posting. Either way of closing fires the Disappearing handler the activity page attaches
 * to reload its list.
 */
using System;
using System.Net;
using Xamarin.Forms;
using System.Threading.Tasks;

using CylaNix.Models.Objects;
using CylaNix.Modules.Ticket.Models;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Modules.Ticket.ViewModels;
using CylaNix.Views;

namespace CylaNix.Modules.Ticket.Pages
{
    using Task = System.Threading.Tasks.Task;
    class CreateActivity : ContentPage
    {
        private Modules.Ticket.Models.Ticket Ticket;

        private EditCheckboxCell publicOrPrivate;
        private EditCheckboxCell notifyClient;
        private EditStatusCell statusCell;
        private Editor note;
        private Button save;
        private Button cancel;

        public CreateActivity(Modules.Ticket.Models.Ticket ticket)
        {
            this.Ticket = ticket;
            TableRoot tableRoot = new TableRoot();
            TableView table = new TableView
            {
                Root = tableRoot,
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start
            };

            // Only Android and iOS get a fixed table height (200 and 245); on other platforms the
            // table keeps its default sizing.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    table.HeightRequest = 200;
                    break;
                case Device.iOS:
                    table.HeightRequest = 245;
                    break;
                default:
                    break;
            }

            TableSection sectionDetails = new TableSection("Ticket Details");

            // Both checkboxes start at "1". SaveActivity reads a publicOrPrivate value of "0" as
            // an internal note and sends notifyClient.Value as it stands.
            this.publicOrPrivate = new EditCheckboxCell("Public")
            {
                Value = "1"
            };

            this.notifyClient = new EditCheckboxCell("Notify")
            {
                Value = "1"
            };

            // The status cell is seeded with the ticket's current status, and its Value is what
            // gets sent as ticket[status].
            this.statusCell = new EditStatusCell("Status", this.Ticket.status.ToString(), "ticket");

            sectionDetails.Add(new ViewCell { View = this.publicOrPrivate });
            sectionDetails.Add(new ViewCell { View = this.notifyClient });
            sectionDetails.Add(new ViewCell { View = this.statusCell });
            tableRoot.Add(sectionDetails);

            this.note = new Editor
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            this.save = new Button
            {
                Text = "Save",
                TextColor = Color.FromHex("#FFFFFF"),
                BackgroundColor = Color.FromHex(App.Settings.PrimaryColor)
            };

            this.save.Clicked += (sender, e) =>
            {
                this.SaveActivity();
            };

            this.cancel = new Button
            {
                Text = "Cancel",
                TextColor = Color.FromHex("#FFFFFF"),
                BackgroundColor = Color.FromHex(App.Settings.SecondaryColor)
            };

            this.cancel.Clicked += (sender, e) =>
            {
                Navigation.PopModalAsync(true);
            };

            var layout = new StackLayout
            {
                Children = {table,new TitleView("Message"),this.note,this.save,this.cancel }
            };

            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            this.Content = layout;
        }

        private async void SaveActivity()
        {
            // Apart from status, every ticket field here is copied from the ticket object as it
            // was passed to the constructor; only status comes from the form.
            string data = "update_ticket=1";
            data += "&ticket[id]=" + this.Ticket.id.ToString();
            data += "&ticket[status]=" + this.statusCell.Value;
            data += "&ticket[client_id]=" + this.Ticket.client_id;
            data += "&ticket[type]=" + this.Ticket.type;
            data += "&ticket[priority]=" + this.Ticket.priority;
            data += "&ticket[owner]=" + this.Ticket.owner;
            // One cc is sent as a scalar field and several as an array: a single id 4 gives
            // &ticket[cc]=4, while ids 4 and 9 give &ticket[cc][]=4&ticket[cc][]=9. An empty list
            // adds nothing.
            if (Ticket.cc.Count > 0)
            {
                if (Ticket.cc.Count == 1)
                {
                    data = data + "&ticket[cc]=" + Ticket.cc[0].id;
                }
                else
                {
                    foreach (Model cc in Ticket.cc)
                    {
                        data = data + "&ticket[cc][]=" + cc.id;
                    }
                }
            }

            string type = "ticket_note";

            if(this.publicOrPrivate.Value== "0") {
                type = "ticket_internal_note";
            }

            data += "&activity[type]=" + type;
            // The placeholder makes the key follow the chosen type, e.g.
            // activity[activity_type][ticket_internal_note][note]. Newlines become <br> before URL
            // encoding, so "a\nb" is sent as a%3Cbr%3Eb, and a null editor text is sent as empty.
            data += "&activity[activity_type][{TYPE}][note]=".Replace("{TYPE}", type) + "" + WebUtility.UrlEncode((note.Text ?? "").Replace("\n", "<br>"));
            data += "&activity[activity_type][{TYPE}][notify_users]=".Replace("{TYPE}", type) + this.notifyClient.Value;
            data += "&activity[object_type]=ticket";
            data += "&activity[object_id]=" + this.Ticket.id.ToString();

            // Write the ticket
            try
            {
                // The request runs on a worker task so the UI stays responsive; any exception it
                // throws surfaces at this await and is caught below.
                await Task.Run(() =>
                {
                    using (CylaNix.App.Network.PostRequest request = new CylaNix.App.Network.PostRequest("/api/v2/crmobjects/ticket/save", data, false))
                    {
                        request.SendRequest();
                    }
                });
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Error", ex.Message, "Ok");
            }

            // Reached both after success and after the error alert is dismissed, so pressing Save
            // closes the modal on both paths.
            await Navigation.PopModalAsync(true);
        }
    }
}
