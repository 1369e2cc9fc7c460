/*
 * Builds an e-mail field whose display cell opens a mailto: link on tap. For the email_address
 * property of client, lead and vendor records, the edit cell is told to require a unique value,
 * and it also gets the record's id, type and property name. Validate combines the base check with
 * the cell's uniqueness result.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class EMailField : FieldType
    {
        public EMailField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "email";
        }

        public override void GenerateCells(int id)
        {
            var isUnique = false;
            var objectList = new List<string>();
            objectList.Add("client");
            objectList.Add("lead");
            objectList.Add("vendor");

            // Any other property or object type leaves isUnique false.
            if (this.Property == "email_address" &&
                objectList.Contains(this.Model.GetObjectType()))
            {
                isUnique = true;
            }

            _display_cell = new DisplayCell(Name, GetDisplayValue());
            ((DisplayCell)_display_cell).Tapped += (object sender, EventArgs e) =>
            {
                Device.OpenUri(new Uri("mailto:" + GetValue()));
            };

            _edit_cell = new EditEmailCell(Name, GetValue())
            {
                isRequired = IsRequired,
                isUnique = isUnique,
                object_id = Model.id,
                object_type = Model.GetObjectType(),
                property = Property
            };
        }

        /// <summary>
        /// A value the server reported as taken fails like an empty required one.
        /// </summary>
        public override Boolean Validate()
        {
            // The cast needs GenerateCells to have run first; when the base check fails, && skips
            // the uniqueness read, and both failures end in the same highlight.
            if (base.Validate() && ((EditEmailCell)_edit_cell).isValueUnique)
                return true;
            this.EditCell.Highlight();
            return false;
        }
    }
}
