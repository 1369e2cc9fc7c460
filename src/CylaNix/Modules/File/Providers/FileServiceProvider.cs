/*
 * Registers the file widgets with the runtime when the module boots: a Files list widget and a
 * Picture widget for each supported record type. Each registration gives a widget key, a display
 * title, the record type it attaches to and the widget class to create. Register does nothing.
 */
using System;
using CylaNix;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.File.Models.Widgets;
using CylaNix.Modules.File.Models.Widgets.ObjectList;

namespace CylaNix.Modules.File.Providers
{
    internal class FileServiceProvider : CylaNix.Interfaces.IServiceProvider
    {
        public void Boot()
        {
			// Each record type gets its own files widget subclass, and each subclass sets a
			// different object_type in its constructor.
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("abundance-message-files", "Files", "abundance_message", typeof(AbundanceMessageFilesWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("client-files", "Files", "client", typeof(ClientFilesWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-files", "Files", "company", typeof(CompanyFilesWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("inventory-item-files", "Files", "inventory_item", typeof(InventoryItemFilesWidget), true, true));
			// inventory_warehouse gets a files widget but no picture widget.
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("inventory-warehouse-files", "Files", "inventory_warehouse", typeof(InventoryWarehouseFilesWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-files", "Files", "lead", typeof(LeadFilesWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("vendor-files", "Files", "vendor", typeof(VendorFilesWidget), true, true));
		
			// Every picture widget uses ObjectPictureWidget, which reads the type and id from the
			// record it renders, so one class serves all these record types.
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("client-picture", "Picture", "client", typeof(ObjectPictureWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("company-picture", "Picture", "company", typeof(ObjectPictureWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("inventory-item-picture", "Picture", "inventory_item", typeof(ObjectPictureWidget), true, true));
			App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("lead-picture", "Picture", "lead", typeof(ObjectPictureWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("vendor-picture", "Picture", "vendor", typeof(ObjectPictureWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("abundance-message-picture", "Picture", "abundance_message", typeof(ObjectPictureWidget), true, true));
            // abundance_reward, abundance_deal and abundance_location get a picture widget but no
            // files widget.
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("abundance-reward-picture", "Picture", "abundance_reward", typeof(ObjectPictureWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("abundance-deal-picture", "Picture", "abundance_deal", typeof(ObjectPictureWidget), true, true));
            App.Runtime.Widgets.RegisterWidget(new RegisteredWidget("abundance-location-picture", "Picture", "abundance_location", typeof(ObjectPictureWidget), true, true));
        }

        public void Register()
        {
        }
    }
}
