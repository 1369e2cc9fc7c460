/*
 * Builds the two cells of a yes/no field: a read-only cell showing the display value, and an edit
 * cell seeded with the raw value, the required flag and the label texts from the field's settings.
 */
using System;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class BooleanField : FieldType
    {
        public BooleanField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "boolean";
        }

        public override void GenerateCells(int id)
        {
            // Stays empty when there are no settings or no labels, so the edit cell then gets a
            // zero-length label array.
            var labels = new string[0];
            if (Settings != null && Settings.boolean.Length > 0)
            {
                labels = Settings.boolean;
            }

            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditBooleanCell(Name, GetValue(), labels)
            {
                isRequired = IsRequired
            };
        }
    }
}
