/*
 * Builds a dropdown field's cells, taking the option list and a fallback selection from the
 * field's settings. The fallback only seeds the edit cell, while the display cell still shows the
 * stored value's display form.
 */
using System;
using Syncfusion.XForms.Buttons;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class DropDownField : FieldType
    {
        public DropDownField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "dropdown";
        }

        public override void GenerateCells(int id)
        {
            var dropValue = GetValue();
            string[] options = {};

            if (Settings != null)
            {
                if (String.IsNullOrEmpty(dropValue) && !String.IsNullOrEmpty(Settings.dropdown_default))
                {
                    dropValue = Settings.dropdown_default;
                }

                if (!String.IsNullOrEmpty(Settings.dropdown_options))
                {
                    // Options are one per line: "Red\r\nBlue\rGreen" becomes Red, Blue, Green, but
                    // a bare "\n" does not split, so "Red\nBlue" stays one option.
                    options = Settings.dropdown_options.Replace("\r\n", "\r").Split('\r');
                }
            }

            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditDropDownCell(Name, dropValue, options)
            {
                isRequired = IsRequired
            };
        }
    }
}
