using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using CylaNix.Models;
using CylaNix.Pages;
using CylaNix.Pages.Object;

namespace CylaNix
{
    public class FontAwesome
    {

        public FontAwesome() { }

        public static string ChevronUp = "\xf077";
        public static string ChevronDown = "\xf078";
        public static string ChevronRight = "\xf054";
        public static string ChevronLeft = "\xf053";
        public static string Pencil = "\xf040";
        public static string History = "\xf1da";
        public static string Trash = "\xf1f8";
        public static string Users = "\xf0c0";
        public static string DollarSign = "\xf2e8";
        public static string Truck = "\xf0c0";
        public static string Tasks = "\xf0ae";
        public static string Building = "\xf1ad";
        public static string Save = "\xf0c7";
        public static string Plus = "\xf067";
        public static string Inventory = "\xf480";
        public static string Box = "\xf466";
        public static string BoxUsd = "\xf4a0";
        public static string HandPointer = "\xf25a";
        public static string InboxOut = "\xf311";
        public static string MoneyCheckAlt = "\xf53d";
        public static string InboxIn = "\xf310";
        public static string Warehouse = "\xf494";
        public static string Phone = "\xf095";
        public static string Envelope = "\xf0e0";
        public static string Browser = "\xf37e";
        public static string Calendar = "\xf133";
        public static string UsdSquare = "\xf2e9";
        public static string Gift = "\xf06b";
        public static string FileInvoice = "\xf570";
        public static string Cogs = "\xf085";
        public static string Cog = "\xf013";
        public static string Check = "\xf00c";
        public static string CalendarCheck = "\xf274";
        public static string LockAlt = "\xf30d";
		public static string CheckCircle = "\xf058";
        public static string Tachometer = "\xf3fd";
        public static string Clock = "\xf017";
        public static string ExternalLink = "\xf08e";
        public static string Search = "\xf002";
        public static string Scanner = "\xf488";

    }

	/// <summary>
	/// Application root that registers module providers, boots them once settings load, and
	/// rechecks the login on resume.
	/// </summary>
	public class CRMApp : Application
	{

        /// <summary>
        /// Holds at most one provider per concrete type, in registration order, which is also the
        /// boot order.
        /// </summary>
        public static List<Interfaces.IServiceProvider> serviceProviders = new List<Interfaces.IServiceProvider>();

        public static string AppName => "Abundance CRM";
        public static string Version => "3.1.1";

        public CRMApp()
		{

			// Apply the service providers
            RegisterServiceProvider(new Providers.CRMServiceProvider());
            RegisterServiceProvider(new Providers.NavigationServiceProvider());
            RegisterServiceProvider(new Providers.FieldServiceProvider());

			// Providers boot only after settings have loaded, and startup is reported complete
			// only once every provider has booted.
			App.Runtime.SettingsLoaded += (s, e) =>
			{

				BootServiceProviders();
                App.Runtime.OnStartupComplete();
				                               
			};

			// The main page is set before branding starts, so the first screen shows without
			// waiting for the branding fetch.
			MainPage = new MainPage();

            // If we already have a site set (are logged in), load the branding
            if (!string.IsNullOrEmpty(App.Settings.URL))
			{
                LoadBranding();
			}

		}

        /// <summary>
        /// Async void, so the caller cannot await it and an exception thrown by the update is not
        /// returned to the caller.
        /// </summary>
        public async void LoadBranding()
		{
			// Runs the update on a worker thread so the UI thread is not blocked while branding
			// loads.
			await Task.Run(() => 
			{
				
				App.Runtime.Branding.Update();
            
			});
		}

        /// <summary>
        /// True lets the back press go ahead. Without a master-detail page it is always true. On
        /// the detail root with the menu closed it opens the menu and returns false.
        /// </summary>
        public bool DoBack
        {
            get
            {
                
                if(MainPage is MasterDetailPage mpage)
                {

					// A back press with pages pushed or the menu open goes ahead normally.
					if(mpage.Detail.Navigation.NavigationStack.Count > 1 || mpage.IsPresented)
                    {
						return true;
                    }
					else
                    {
                        mpage.IsPresented = true;
                        return false;
                    }

				}
				else
				{
					return true;
				}

            }
        }

		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{

            App.Runtime.Auth.CheckLogin(MainPage);

        }

        public static void RegisterServiceProvider(Interfaces.IServiceProvider Provider)
        {

            // A second instance of an already registered type is ignored, and its Register is
            // never called.
            if (!serviceProviders.Exists(x => x.GetType() == Provider.GetType()))
            {
                // Register runs right away; Boot runs later, when settings load.
                Provider.Register();
                serviceProviders.Add(Provider);
            }

        }

        public static void BootServiceProviders()
        {

            foreach(Interfaces.IServiceProvider Provider in serviceProviders)
            {
                Provider.Boot();
            }

    }

	}

}
