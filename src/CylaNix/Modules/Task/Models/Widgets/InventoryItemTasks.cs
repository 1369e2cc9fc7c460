/*
 * Task list widget for inventory item records; listing and the add button come from TaskWidget,
 * which it only retargets.
 */
using CylaNix.App;
using CylaNix.Modules.Task.ViewModels;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Pages.Object;
using CylaNix.Views;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Models.Widgets
{
	class InventoryItemTasks : TaskWidget
	{
		public InventoryItemTasks() : base()
		{
			object_type = "inventory_item";
		}
	}
}
