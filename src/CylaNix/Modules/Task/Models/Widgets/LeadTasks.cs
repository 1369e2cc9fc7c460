/*
 * Task list widget for lead records, with all behaviour from TaskWidget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class LeadTasks : TaskWidget
	{
		public LeadTasks() : base()
		{
			object_type = "lead";
		}
	}
}
