/*
 * Inherited activity widget, with object_type set to "lead" at construction.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Lead.Models.Widgets
{
	class ActivityWidget : ObjectActivityWidget
	{
		public ActivityWidget() : base()
		{
			this.object_type = "lead";
		}
	}
}
