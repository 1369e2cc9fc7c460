/*
 * Quick note widget whose inherited object type is set to "client", so it serves client records.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Client.Models.Widgets
{
    class QuicknoteWidget : ObjectQuicknoteWidget
    {
        public QuicknoteWidget() : base()
        {
            this.object_type = "client";
        }
    }
}
