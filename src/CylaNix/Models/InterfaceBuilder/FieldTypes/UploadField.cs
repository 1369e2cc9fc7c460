/*
 * A field of type "upload" that always displays the word "upload" and uses an empty cell for
 * editing. That empty cell still receives the stored value and the required flag.
 */
using System;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class UploadField : FieldType
    {
        public UploadField(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            Type = "upload";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(this.Name, "upload");
            _edit_cell = new Cells.EmptyCell(Name, GetValue()) { isRequired = IsRequired };
        }

        public override string GetDisplayValue()
        {
            return "upload";
        }
    }
}
