/*
 * An activity-log widget bound to the "vendor" object type.
 */
using Xamarin.Forms;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Vendor.Models.Widgets
{
    class ActivityWidget : ObjectActivityWidget
    {
        public ActivityWidget() : base()
        {
            object_type = "vendor";
        }
    }
}
