/*
 * Builds a number field's cells: a read-only cell with the display value, and an EditNumberCell
 * that starts from the raw stored string and carries the required flag; no numeric parsing happens
 * here.
 */
using System;
using Syncfusion.XForms.Buttons;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class NumberField : FieldType
    {
        public NumberField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "number";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditNumberCell(Name, GetValue())
            {
                isRequired = IsRequired
            };
        }
    }
}
