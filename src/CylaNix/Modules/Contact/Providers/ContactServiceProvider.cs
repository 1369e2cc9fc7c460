/*
 * Registers one "Contacts" widget for each of the client, company, lead and vendor object types
 * when Boot runs; Register does nothing. All four share the same label and pass true for both
 * flags. They differ only in id, object type and widget class.
 */
using CylaNix.App;
using CylaNix.Interfaces;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Contact.Models.Widgets;

namespace CylaNix.Modules.Contact.Providers
{
    class ContactServiceProvider : IServiceProvider
    {
        public void Boot()
        {
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("client-contacts", "Contacts", "client", typeof(ClientContactsWidget), true, true));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-contacts", "Contacts", "company", typeof(CompanyContactsWidget), true, true));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-contacts", "Contacts", "lead", typeof(LeadContactsWidget), true, true));
            Runtime.Widgets.RegisterWidget(new RegisteredWidget("vendor-contacts", "Contacts", "vendor", typeof(VendorContactsWidget), true, true));
        }

        public void Register()
        {
        }
    }
}
