/*
 * Detail form widget for task records; it only sets the object type "task" on its base.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.Task.ViewModels;
using CylaNix.Pages.Object;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Models.Widgets
{
	class FormWidget : ObjectFormWidget
	{
		public FormWidget() : base()
		{
			object_type = "task";
		}
	}
}
