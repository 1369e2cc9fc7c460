/*
 * Task list widget for invoice records, with all behaviour from TaskWidget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class InvoiceTasks : TaskWidget
	{
		public InvoiceTasks() : base()
		{
			object_type = "invoice";
		}
	}
}
