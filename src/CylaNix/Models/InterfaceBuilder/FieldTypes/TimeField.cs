/*
 * A field of type "time" that is edited as plain text: the read-only cell shows the display value,
 * and the edit cell is a text cell that holds the raw value and the required flag.
 */
using System;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class TimeField : FieldType
    {
        public TimeField(string property, string name,  FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "time";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(Name, GetDisplayValue());
            _edit_cell = new Cells.EditTextCell(Name, GetValue()) { isRequired = IsRequired };
        }
    }
}
