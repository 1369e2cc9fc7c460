/*
 * Inherited quicknote widget, with object_type set to "lead" at construction.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Lead.Models.Widgets
{
	class QuicknoteWidget : ObjectQuicknoteWidget
	{
		public QuicknoteWidget() : base()
		{
			this.object_type = "lead";
		}
	}
}
