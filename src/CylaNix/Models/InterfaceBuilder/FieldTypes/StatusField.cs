/*
 * A field of type "status" whose display shows the name of the status with the stored id, taken
 * from the statuses for the model's object type. Its editor is a status cell that receives the
 * same object type.
 */
using System;
using System.Linq;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class StatusField : FieldType
    {
        public StatusField(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "status";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(Name, GetDisplayValue());
            _edit_cell = new Cells.EditStatusCell(Name, GetValue(), Model.GetObjectType()) { isRequired = IsRequired };
        }

        public override string GetDisplayValue()
        {
            int st;
            // A failed parse leaves st at 0. Zero, a negative id or an id not in the list shows
            // "None".
            int.TryParse(GetValue(), out st);
            if (st > 0 && App.Runtime.Statuses.GetStatuses(Model.GetObjectType()).Exists(x => x.id == st))
                return App.Runtime.Statuses.GetStatuses(Model.GetObjectType()).First(x => x.id == st).name;
            return "None";
        }
    }
}
