/*
 * Builds a phone field: tapping the display cell asks the device to open a tel: link for the
 * number, and the edit cell is an EditPhoneCell seeded with the raw value and the required flag.
 */
using System;
using Syncfusion.XForms.Buttons;
using Syncfusion.SfNumericTextBox.XForms;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class PhoneField : FieldType
    {
        public PhoneField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "phone";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            ((DisplayCell)_display_cell).Tapped += (object sender, EventArgs e) =>
            {
                // GetValue is read at tap time, so the link uses the value held then, not the
                // value present when the cell was built.
                Device.OpenUri(new Uri("tel:" + GetValue()));
            };

            _edit_cell = new EditPhoneCell(Name, GetValue())
            {
                isRequired = IsRequired
            };
        }
    }
}
