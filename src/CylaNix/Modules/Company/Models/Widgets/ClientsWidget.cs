/*
 * Lists the clients of one company inside the company's page, and lets the user create, attach or
 * open them. RenderTitle stores the company in the Object field and adds a create button and a
 * search button. Their handlers and AttachClient read that field, so RenderTitle must run before
 * any button is tapped. Render hooks the list's loading so that every load is narrowed to clients
 * whose company_id matches the company. A new client is created with company_id preset and the
 * list refreshes on save, while an existing client is attached by a form post to the server.
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Views;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Modules.Company.Models.Widgets
{
    using Task = System.Threading.Tasks.Task;
    class ClientsWidget : ObjectListWidget
	{
        /// <summary>
        /// Set in RenderTitle and read later by the click handlers; null until then.
        /// </summary>
        private Model Object;

		public ClientsWidget() : base()
		{
			// The listed objects are clients, and the default capability option is view-clients.
			this.object_type = "client";
            this.defaults["capability"] = "view-clients";
        }

        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            this.Object = Object;

            FAButton createButton = new FAButton()
            {
                Text = FontAwesome.Plus,
                FontSize = this.buttonSize,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.FromHex("#007bff")
            };

            createButton.Clicked += this.CreateNew_Clicked;

            this.AdditionalTitleItems.Add(createButton);

            FAButton linkButton = new FAButton()
            {
                Text = FontAwesome.Search,
                FontSize = this.buttonSize,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.FromHex("#007bff")
            };

            linkButton.Clicked += this.FindClient_Clicked;

            this.AdditionalTitleItems.Add(linkButton);

            return base.RenderTitle(options, @default, Object);
        }

        void FindClient_Clicked(object sender, EventArgs e)
        {
            Pages.Object.Search page = new Pages.Object.Search(this.ObjectType, "client", 0)
            {
                DisplayTypeSelector = false,
                EnableCreate = false,
            };

            // Runs when the search page closes. Nothing is attached if no object was chosen, or if
            // the chosen object has the company's own id.
            page.Disappearing += (s, ex) =>
            {
                if (page.SelectedObject != null)
                {
                    if (page.SelectedObject.id != Object.id)
                    {
                        AttachClient(page.SelectedObject);
                    }
                }
            };

            OnOpenPage(sender, new OpenPageArgs()
            {
                Page = page,
                AsModal = false
            });
        }

        /// <summary>
        /// async void, so the caller cannot wait for it, and its errors reach the user only as
        /// alerts. The post runs on a pool thread, and HTTP errors are shown through the main
        /// thread. Example: for company 7 and client 12 it posts "client_id=12" to that company's
        /// add-client path.
        /// </summary>
        async void AttachClient(Model selectedObject)
        { 
            try
            {
                string URL = "/api/v2/crmobjects/company/" + Object.id + "/add-client";

                await Task.Run(() =>
                {
                    // asBody is false: the data goes as a form-encoded string, not as JSON.
                    using (var request = new App.Network.PostRequest(URL, "client_id=" + selectedObject.id, false))
                    {
                        request.HTTPError += (s, d) =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert("Error", d.Message, "Ok");
                            });
                        };

                        request.SendRequest();
                    }
                });
            }
            catch(Exception e)
            {
                // Catches failures thrown while building, sending or awaiting the request.
                DisplayAlert("Error", e.Message, "Ok");
            }
        }

        void CreateNew_Clicked(object sender, EventArgs e)
        {
            // Looks up the create page registered for the widget's type and builds it with a new
            // client whose company_id is the company's id, so the saved client belongs to this
            // company.
            Pages.Object.Create page = (Pages.Object.Create)Activator.CreateInstance(
                App.Runtime.Objects.GetPage(this.ObjectType, "create"),
                new CylaNix.Modules.Client.Models.Client()
                {
                    company_id = Object.id
                });

            // Saving triggers a reload of this widget's list on the main thread, which runs the
            // company filter set up in Render again.
            page.ObjectSaved += (s, ex) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ViewModel.RefreshObjects.Execute(null);
                });
            };

            OnOpenPage(sender, new OpenPageArgs()
            {
                Page = page,
                AsModal = false
            });
        }

        /// <summary>
        /// Opens the full client list narrowed to company_id equal to the tapped model's id, with
        /// create and search turned off.
        /// </summary>
        protected override void More_Tapped(object sender, ObjectTappedEventArgs e)
        {
            Pages.Object.List listPage = (Pages.Object.List)Activator.CreateInstance(
                App.Runtime.Objects.GetPage(this.object_type, "list"),
                this.object_type,
                "clients");

            // The filter value is a string array, even for a single id.
            listPage.AddFilter(new Filter()
            {
                property = "company_id",
                @operator = "equal",
                value = new string[] { e.Model.id.ToString() }
            });

            listPage.EnableCreate = false;
            listPage.EnableSearch = false;

            OnOpenPage(sender, new OpenPageArgs()
            {
                Page = listPage,
                AsModal = false
            });
        }

        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            WidgetContentView view = base.Render(options, Object);

            // Before each load the filters are cleared and one is rebuilt, so reloads never pile
            // up duplicates; for company 42 the filter is company_id equal to "42". Object here is
            // the method's parameter, which shadows the field.
            ViewModel.BeginLoading += (s, e) =>
            {
                ViewModel.Filters.Clear();

                ViewModel.Filters.Add(new Filter()
                {
                    property = "company_id",
                    @operator = "equal",
                    value = new string[] { Object.id.ToString() }
                });
            };

            return view;
        }
    }
}
