/*
 * Builds a date field's cells: a read-only cell with the display value, and an EditDateCell seeded
 * with the raw stored value and the required flag; nothing here parses or formats the date itself.
 */
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class DateField : FieldType
    {
        public DateField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "date";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditDateCell(Name, GetValue())
            {
                isRequired = IsRequired
            };
        }
    }
}
