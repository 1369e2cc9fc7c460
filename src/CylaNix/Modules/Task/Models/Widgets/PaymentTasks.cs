/*
 * Task list widget for payment records, with all behaviour from TaskWidget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class PaymentTasks : TaskWidget
	{
		public PaymentTasks() : base()
		{
			object_type = "payment";
		}
	}
}
