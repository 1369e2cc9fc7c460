/*
 * Activity log widget whose inherited object type is set to "company", so it shows activity on
 * company records.
 */
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CylaNix.Modules.Company.Models.Widgets
{
    class ActivityWidget : ObjectActivityWidget
    {
        public ActivityWidget() : base()
        {
            this.object_type = "company";
        }
    }
}
