/*
 * Service provider that fills the runtime field registry when it is booted. Each call maps a
 * lowercase key to a display label and the field class for that type. Register is empty, so the
 * field types exist only after Boot has run.
 */
using System;
using System.Collections.Generic;
using CylaNix.App;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Pages;
using Xamarin.Forms;

namespace CylaNix.Providers
{
    public class FieldServiceProvider : Interfaces.IServiceProvider
    {
        /// <summary>
        /// Nineteen types are registered here. Each call binds a key, a label and a class. A new
        /// field type needs its own line here with a key not already used.
        /// </summary>
        public void Boot()
        {
           App.Runtime.Fields.RegisterFieldType("boolean", "Boolean", typeof(BooleanField));
           App.Runtime.Fields.RegisterFieldType("checkbox", "Checkbox", typeof(CheckboxField));
           App.Runtime.Fields.RegisterFieldType("currency", "Currency", typeof(CurrencyField));
           App.Runtime.Fields.RegisterFieldType("date", "Date", typeof(DateField));
           App.Runtime.Fields.RegisterFieldType("datetime", "Date Time", typeof(DateTimeField));
           App.Runtime.Fields.RegisterFieldType("dropdown", "Drop Down", typeof(DropDownField));
           App.Runtime.Fields.RegisterFieldType("email", "eMail", typeof(EMailField));
           App.Runtime.Fields.RegisterFieldType("milestone", "Milestone", typeof(MilestoneField));
           App.Runtime.Fields.RegisterFieldType("number", "Number", typeof(NumberField));
           App.Runtime.Fields.RegisterFieldType("object", "Object", typeof(ObjectField));
           App.Runtime.Fields.RegisterFieldType("parent", "Parent", typeof(ParentField));
           App.Runtime.Fields.RegisterFieldType("phone", "Phone", typeof(PhoneField));
           App.Runtime.Fields.RegisterFieldType("status", "Status", typeof(StatusField));
           App.Runtime.Fields.RegisterFieldType("text", "Text", typeof(TextField));
           App.Runtime.Fields.RegisterFieldType("textarea", "Textarea", typeof(TextareaField));
           App.Runtime.Fields.RegisterFieldType("time", "Time", typeof(TimeField));
           App.Runtime.Fields.RegisterFieldType("upload", "Upload", typeof(UploadField));
           App.Runtime.Fields.RegisterFieldType("user_list", "User List", typeof(UserListField));
           App.Runtime.Fields.RegisterFieldType("zip", "Zip Code", typeof(ZipCodeField));
        }

        /// <summary>
        /// Intentionally empty; every field type is set up in Boot instead.
        /// </summary>
        public void Register()
        {
        }
    }
}
