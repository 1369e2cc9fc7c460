/*
 * Activity log widget whose inherited object type is set to "client", so it serves client records.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Client.Models.Widgets
{
    class ActivityWidget : ObjectActivityWidget
    {
        public ActivityWidget() : base()
        {
            this.object_type = "client";
        }
    }
}
