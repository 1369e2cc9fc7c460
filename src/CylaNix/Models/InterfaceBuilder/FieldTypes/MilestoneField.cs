/*
 * Shows a milestone field by name: the stored value is a milestone id, looked up among the
 * milestones the runtime holds for the record's object type. The edit cell is also given that
 * object type.
 */
using System;
using Syncfusion.XForms.Buttons;
using System.Linq;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class MilestoneField : FieldType
    {
        public MilestoneField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "milestone";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditMilestoneCell(Name, GetValue(), Model.GetObjectType())
            {
                isRequired = IsRequired
            };
        }

        public override string GetDisplayValue()
        {
            // A non-numeric or empty value parses to 0 and shows as "None", as does an id missing
            // from the list; for example, "7" shows milestone 7's name only if that id is listed.
            int.TryParse(GetValue(), out var value);

            if (value > 0 && CylaNix.App.Runtime.Milestones.GetMilestones(Model.GetObjectType()).Exists(x => x.id == value))
            {
                return CylaNix.App.Runtime
                        .Milestones.GetMilestones(Model.GetObjectType())
                        .First(x => x.id == value)
                    .name;
            }

            return "None";
        }
    }
}
