/*
 * Activity log widget tied to task records through its object type.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Task.Models.Widgets
{
	class ActivityWidget : ObjectActivityWidget
	{

		public ActivityWidget() : base()
		{
			object_type = "task";
		}
	}
}
