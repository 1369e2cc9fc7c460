/*
 * Wraps a field definition and passes value reading, writing, validation, colours and cell views
 * to a FieldType instance from the runtime field builder. Setting Model must come first: it
 * creates that instance, forwards the instance's OpenPage event and then attaches the model. Until
 * then, real_value, display_value, Validate, the colour setters, Display and Edit have no instance
 * to call. Each new Model assignment replaces the instance.
 */
using CylaNix.Interfaces.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Services;
using System;

namespace CylaNix.Models.InterfaceBuilder
{
    public class Field 
    {
        private FieldType FieldTypeModel;

        public int id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string property { get; set; }
        public Boolean filterable { get; set; }
        public Boolean searchable { get; set; }
        public Boolean @internal { get; set; }
        public string object_type { get; set; }
        public int @default { get; set; }

        public FieldOptions options { get; set; } = new FieldOptions();

        public Model Model
        {
            get
            {
                if (FieldTypeModel != null)
                    return FieldTypeModel.Model;
                else
                    return null;
            }
            set
            {
                // A null options is replaced with an empty one before the builder receives it.
                if (options == null)
                {
                    options = new FieldOptions();
                }
                // The builder reads type, property, name, options, default and id only at this
                // point, so later changes to them do not reach the instance.
                FieldTypeModel = App.Runtime.Fields.GetInstance(this.type, this.property, this.name, this.options, this.@default, this.id);
                
                FieldTypeModel.OpenPage += OnOpenPage;

                FieldTypeModel.Model = value;
            }
        }

        public string real_value
        {
            get
            {
                return FieldTypeModel.GetValue();
            }
            set
            {
                FieldTypeModel.SetValue(value);
            }
        }

        public string display_value
        {
            get
            {
                return FieldTypeModel.GetDisplayValue();
            }
        }

        public string Context { get; set; }

        public event System.EventHandler OpenPage;
        public Boolean Validate()
        {
            return FieldTypeModel.Validate();
        }
        /// <summary>
        /// Copies the handler to a local before the null check so an unsubscribe between the check
        /// and the call cannot leave it null; sender and args pass through unchanged.
        /// </summary>
        protected void OnOpenPage(object sender, EventArgs e)
        {
            var Handle = OpenPage;
            if (Handle != null)
            {
                Handle(sender, e);
            }
        }

        public Xamarin.Forms.Color PrimaryColor
        {
            set
            {
                FieldTypeModel.PrimaryColor = value;
            }
        }

        public Xamarin.Forms.Color SecondaryColor
        {
            set
            {
                FieldTypeModel.SecondaryColor = value;
            }
        }

        /// <summary>
        /// Casts the instance's display cell to a View, so the cell must be a View or the cast
        /// throws InvalidCastException.
        /// </summary>
        public Xamarin.Forms.View Display
        {
            get
            {
                return (Xamarin.Forms.View)FieldTypeModel.DisplayCell;
            }
        }

        public Xamarin.Forms.View Edit
        {
            get
            {
                return (Xamarin.Forms.View)FieldTypeModel.EditCell;
            }
        }
    }
}
