/*
 * Quick note widget whose inherited object type is set to "company", for company records.
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Company.Models.Widgets
{
    class QuicknoteWidget : ObjectQuicknoteWidget
	{
		public QuicknoteWidget() : base()
		{
			this.object_type = "company";
		}
	}
}
