/*
 * Client form widget that adds up to three title buttons before the base title is built: a map
 * marker, a deal list and a project list. Each button opens its page through OnOpenPage, not as a
 * modal, and only the deal and project buttons check module and capability.
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Views;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Modules.Client.Models.Widgets
{
    class FormWidget : ObjectFormWidget
    {
        public FormWidget() : base()
        {
            this.object_type = "client";
        }

        /// <summary>
        /// A client with a street address also gets a title button that opens its map page.
        /// </summary>
        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            // Any other model, or null, makes client null; then no button is added and only the
            // base title is built.
            Client client = Object as Client;

            if (client != null && !string.IsNullOrEmpty(client.primary_address_street))
            {
                FAButton mapButton = new FAButton { Text = FontAwesome.MapMarker, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                mapButton.Clicked += (s, e) =>
                {
                    // A new map page is created on each click, so geocoding starts only then.
                    OnOpenPage(s, new OpenPageArgs { Page = new Pages.Map(client), AsModal = false });
                };
                AdditionalTitleItems.Add(mapButton);
            }

            // A client's deal and project type lists (their counts and lists narrowed to this client)
            // open from title buttons, where those modules are on.
            if (client != null && App.Runtime.Modules.isEnabled("Deal") && App.Gate.Allows("view-deals"))
            {
                FAButton dealsButton = new FAButton { Text = FontAwesome.DollarSign, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                // The lambda captures client, so the list is narrowed by the client's id as it
                // stands when the button is tapped.
                dealsButton.Clicked += (s, e) => OnOpenPage(s, new OpenPageArgs { Page = new Deal.Pages.DealList(client.id), AsModal = false });
                AdditionalTitleItems.Add(dealsButton);
            }
            if (client != null && App.Runtime.Modules.isEnabled("Project") && App.Gate.Allows("view-projects"))
            {
                FAButton projectsButton = new FAButton { Text = FontAwesome.Building, FontSize = buttonSize, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff") };
                projectsButton.Clicked += (s, e) => OnOpenPage(s, new OpenPageArgs { Page = new Project.Pages.ProjectList(client.id), AsModal = false });
                AdditionalTitleItems.Add(projectsButton);
            }

            // Runs after the buttons are added, so they sit in the order map, deals, projects.
            return base.RenderTitle(options, @default, Object);
        }
    }
}
