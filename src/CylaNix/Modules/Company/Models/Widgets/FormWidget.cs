/*
 * Edit form widget whose inherited object type is set to "company".
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Company.Models.Widgets
{
    class FormWidget : ObjectFormWidget
	{
		public FormWidget() : base()
		{
			this.object_type = "company";
		}
	}
}
