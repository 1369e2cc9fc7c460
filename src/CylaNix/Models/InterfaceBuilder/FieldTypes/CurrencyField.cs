/*
 * Shows a stored amount as money. When the raw value parses as a decimal, the display cell gets it
 * in the current culture's currency format; otherwise it gets the raw text. The edit cell always
 * gets the unformatted value, and GetDisplayValue applies the same rule so later refreshes match
 * the first display.
 */
using System;
using System.Globalization;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class CurrencyField : FieldType
    {
        public CurrencyField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "currency";
        }

        public override void GenerateCells(int id)
        {
            decimal currencyValue;
            // Example under an en-US culture: "1234.5" parses and shows as "$1,234.50", while
            // "n/a" fails to parse and is shown unchanged.
            if (decimal.TryParse(GetValue(), out currencyValue))
            {
                _display_cell = new DisplayCell(this.Name, currencyValue.ToString("C", CultureInfo.CurrentCulture));
            }
            else
            {
                _display_cell = new DisplayCell(this.Name, this.GetDisplayValue());
            }

            _edit_cell = new EditCurrencyCell(this.Name, this.GetValue())
            {
                isRequired = this.IsRequired
            };
        }

        /// <summary>
        /// Formatted as the display cell is built, so a save or refresh keeps the currency form.
        /// </summary>
        public override string GetDisplayValue()
        {
            decimal currencyValue;
            if (decimal.TryParse(GetValue(), out currencyValue))
                return currencyValue.ToString("C", CultureInfo.CurrentCulture);
            return GetValue();
        }
    }
}
