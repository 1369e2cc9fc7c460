/*
 * A quicknote widget bound to the "vendor" object type.
 */
using Xamarin.Forms;
using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Modules.Vendor.Models.Widgets
{
    class QuicknoteWidget : ObjectQuicknoteWidget
    {
        public QuicknoteWidget() : base()
        {
            object_type = "vendor";
        }
    }
}
