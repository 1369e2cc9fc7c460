/*
 * Builds a date-and-time field's cells: a read-only cell showing the display value, and an
 * EditDateTimeCell seeded with the raw stored value and the required flag, with no parsing done
 * here.
 */
using System;
using Syncfusion.XForms.Buttons;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class DateTimeField : FieldType
    {
        public DateTimeField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "datetime";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditDateTimeCell(Name, GetValue())
            {
                isRequired = IsRequired
            };
        }
    }
}
