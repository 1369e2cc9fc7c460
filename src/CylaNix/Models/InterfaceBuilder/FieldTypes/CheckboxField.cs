/*
 * Builds a checkbox field's cells: a read-only cell with the display value, and an
 * EditCheckboxCell whose Value is the raw stored value and which carries the field's required
 * flag.
 */
using System;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class CheckboxField : FieldType
    {
        public CheckboxField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "checkbox";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditCheckboxCell(Name)
            {
                Value = GetValue(),
                isRequired = IsRequired
            };
        }
    }
}
