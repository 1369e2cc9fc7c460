/*
 * Dashboard task list widget; its own object type stays "task".
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
	class DashboardTasks : TaskWidget
	{
        public DashboardTasks() : base()
        {
			object_type = "task";
        }
	}
}
