/*
 * A field of type "zip" that shows its display value read-only and edits the raw value in a zip
 * code cell that carries the field's required flag.
 */
using System;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class ZipCodeField : FieldType
    {
        public ZipCodeField(string property, string name,  FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "zip";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(Name, GetDisplayValue());
            _edit_cell = new Cells.EditZipCodeCell(Name, GetValue()) { isRequired = IsRequired };
        }
    }
}
