/*
 * Contacts widget for company records. The "company" set here is overwritten with "contact" when
 * the inherited Render runs.
 */
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Contact.ViewModels;
using CylaNix.Models.Objects;
using Xamarin.Forms;
using CylaNix.App;

namespace CylaNix.Modules.Contact.Models.Widgets
{
    class CompanyContactsWidget : ObjectContactsWidget
    {
        public CompanyContactsWidget()
        {
            object_type = "company";
        }
    }
}
