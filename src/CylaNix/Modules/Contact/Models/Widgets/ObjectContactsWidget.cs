/*
 * Shared base for the contacts widgets. It adds capability and form_id defaults, and at render
 * time it lists the contacts that belong to whatever object is being shown.
 */
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Modules.Contact.ViewModels;
using CylaNix.Models.Objects;
using Xamarin.Forms;
using CylaNix.App;
using System;

namespace CylaNix.Modules.Contact.Models.Widgets
{
    class ObjectContactsWidget : ObjectListWidget
    {
        public ObjectContactsWidget()
        {
            defaults["capability"] = "view-contacts";
            this.defaults.Add("form_id", "0");
        }

        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            // object_type is reset to "contact" on every render, and the parent type and id are
            // read from Object, so a null Object throws NullReferenceException here.
            this.object_type = "contact";
            this.ParentType = Object.GetObjectType();
            this.ParentId = Object.id;

            return base.Render(options, Object);
        }
    }
}
