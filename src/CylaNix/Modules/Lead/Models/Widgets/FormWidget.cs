/*
 * Inherited form widget, with object_type set to "lead" at construction.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Lead.Models.Widgets
{
	class FormWidget : ObjectFormWidget
	{
		public FormWidget() : base()
		{
			this.object_type = "lead";
		}
	}
}
