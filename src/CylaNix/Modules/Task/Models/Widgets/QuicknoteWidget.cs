/*
 * Quicknote widget for task records; it only sets the object type "task" on its base widget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.Task.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Models.Widgets
{
	class QuicknoteWidget : ObjectQuicknoteWidget
	{
		#region Constructors
		public QuicknoteWidget() : base()
		{
			object_type = "task";
		}

		#endregion
	}
}
