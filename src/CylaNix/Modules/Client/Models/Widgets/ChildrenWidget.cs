/*
 * Child-object widget whose inherited object type is set to "client", registered as the sub
 * clients widget.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Client.Models.Widgets
{
    class ChildrenWidget : ObjectChildrenWidget
    {
        public ChildrenWidget() : base()
        {
            this.object_type = "client";
        }
    }
}
