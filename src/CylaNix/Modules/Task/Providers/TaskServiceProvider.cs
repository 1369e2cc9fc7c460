/*
 * Wires the task module into the app when Boot runs. It adds a Tasks entry to the main navigation,
 * gated by the view-tasks capability, then registers twelve widgets. Three are task-detail
 * widgets, and nine place a task list on other record types or on the dashboard. Register does
 * nothing.
 */
using System;
using CylaNix.App;
using CylaNix.Interfaces;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Task.Models.Widgets;
using CylaNix.Modules.Task.Pages;
using CylaNix.Modules.Task.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Providers
{
	class TaskServiceProvider : CylaNix.Interfaces.IServiceProvider
	{
		public void Boot()
		{

			// The List page gets "task" and "tasks". Its ViewModelType selects the task List view
			// model, which applies the owner and status filters.
			Runtime.Navigation.AddToMain(new NavigationItem() {
				Label = "Tasks",
				Icon = FontAwesome.Tasks,
				Capability = "view-tasks",
				Target = new CylaNix.Modules.Task.Pages.List("task", "tasks") {
					ViewModelType = typeof(CylaNix.Modules.Task.ViewModels.List)
				}
			});

			// The two trailing positional flags are true, false here, while every other
			// registration passes true, true.
			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "task-form",
				name: "Task Details",
				object_type: "task",
				type: typeof(FormWidget),
				true,
				false
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "task-quicknote",
				name: "Quicknote",
				object_type: "task",
				type: typeof(QuicknoteWidget),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "task-activity",
				name: "Activity Log",
				object_type: "task",
				type: typeof(ActivityWidget),
				true,
				true
			));

			// Each task list widget is registered under the record type it appears on, which
			// matches the object_type set by its own constructor.
			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "client-tasks",
				name: "Tasks",
				object_type: "client",
				type: typeof(ClientTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "company-tasks",
				name: "Tasks",
				object_type: "company",
				type: typeof(CompanyTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "lead-tasks",
				name: "Tasks",
				object_type: "lead",
				type: typeof(LeadTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "vendor-tasks",
				name: "Tasks",
				object_type: "vendor",
				type: typeof(VendorTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "inventory-item-tasks",
				name: "Tasks",
				object_type: "inventory_item",
				type: typeof(InventoryItemTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "inventory-warehouse-tasks",
				name: "Tasks",
				object_type: "inventory_warehouse",
				type: typeof(InventoryWarehouseTasks),
				true,
				true
			));

			// This widget is registered for "dashboard", while DashboardTasks itself sets
			// object_type to "task". Every Tasks widget still lists tasks, because
			// TaskWidget.Render resets object_type.
			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "dashboard-tasks",
				name: "My Tasks",
                object_type: "dashboard",
				type: typeof(DashboardTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "payment-tasks",
				name: "Tasks",
				object_type: "payment",
				type: typeof(PaymentTasks),
				true,
				true
			));

			Runtime.Widgets.RegisterWidget(new RegisteredWidget(
				slug: "invoice-tasks",
				name: "Tasks",
				object_type: "invoice",
				type: typeof(InvoiceTasks),
				true,
				true
			));
		}

		public void Register()
		{
		}
	}
}
