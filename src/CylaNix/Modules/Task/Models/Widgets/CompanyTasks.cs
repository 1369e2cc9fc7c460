/*
 * Task list widget for company records, with all behaviour from TaskWidget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class CompanyTasks : TaskWidget
	{
		public CompanyTasks() : base()
		{
			object_type = "company";
		}
	}
}
