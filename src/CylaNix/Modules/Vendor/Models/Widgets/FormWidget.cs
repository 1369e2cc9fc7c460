/*
 * A form widget bound to the "vendor" object type.
 */
using Xamarin.Forms;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Vendor.Models.Widgets
{
    class FormWidget : ObjectFormWidget
    {
        public FormWidget() : base()
        {
            object_type = "vendor";
        }
    }
}
