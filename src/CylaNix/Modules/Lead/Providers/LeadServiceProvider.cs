/*
 * Boot adds a "Leads" entry to the main navigation, gated by the "view-leads" capability. It then
 * registers three lead widgets, keyed lead-form, lead-quicknote and lead-activity, all under
 * object type "lead". Register does nothing.
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Lead.Models.Widgets;
using CylaNix.Pages.Object;
using System;
using System.Collections.Generic;

namespace CylaNix.Modules.Lead.Providers
{
	class LeadServiceProvider : Interfaces.IServiceProvider
	{
		public void Boot()
		{
			App.Runtime.Navigation.AddToMain(new NavigationItem()
			{
				Label = "Leads",
				Icon = FontAwesome.DollarSign,
				Capability = "view-leads",
				Target = new List("lead", "leads")
			});

			// The form entry differs from the other two only in its last flag.
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-form", "Lead Form", "lead", typeof(FormWidget), true, false));

			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-quicknote", "Quicknote", "lead", typeof(QuicknoteWidget), true, true));

			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-activity", "Activity Log", "lead", typeof(ActivityWidget), true, true));
		}

		public void Register()
		{

		}
	}
}
