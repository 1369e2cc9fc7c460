/*
 * Task list widget for vendor records, with all behaviour from TaskWidget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class VendorTasks : TaskWidget
	{
		public VendorTasks() : base()
		{
			object_type = "vendor";
		}
	}
}
