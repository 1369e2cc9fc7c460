using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using Xamarin.Forms;

namespace CylaNix.Modules.Client.Models.Widgets
{
    /// <summary>
    /// Edit form widget for client records.
    /// </summary>
    class FormWidget : ObjectFormWidget
    {
        public FormWidget() : base()
        {
            this.object_type = "client";
        }
    }
}
