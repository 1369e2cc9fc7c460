/*
 * A field of type "text" that shows its display value in a read-only cell and edits the raw value
 * in a text cell that carries the field's required flag.
 */
using System;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class TextField : FieldType
    {
        public TextField(string property, string name,  FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "text";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(Name, GetDisplayValue());
            _edit_cell = new Cells.EditTextCell(Name, GetValue()) { isRequired = IsRequired };
        }
    }
}
