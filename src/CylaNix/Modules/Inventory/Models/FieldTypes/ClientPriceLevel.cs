/*
 * A form field for a client's price level. It shows the stored value as text and edits it with a
 * drop-down built from the price levels loaded in InventoryServiceProvider.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Modules.Inventory.Providers;

namespace CylaNix.Modules.Inventory.Models.FieldTypes
{
    class ClientPriceLevel : FieldType
    {
        public ClientPriceLevel(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            Type = "client_price_level";
        }

        public override void GenerateCells(int id)
        {
           _display_cell = new DisplayCell(Name, GetDisplayValue());

            string currentPriceLevel = GetValue();
            List<string> priceLevelOptions = new List<string>();
            if (InventoryServiceProvider.PriceLevels.Count > 0)
            {
                foreach (PriceLevel level in InventoryServiceProvider.PriceLevels)
                {
                    // Each option joins the level and a "level: name" label with '|'. For example,
                    // level 2 named Retail gives "2|2: Retail". With no levels loaded the option
                    // list is empty.
                    priceLevelOptions.Add(level.level + "|" + level.level + ": " + level.name);
                }
            }

            _edit_cell = new EditDropDownCell(Name, currentPriceLevel, priceLevelOptions.ToArray()) { isRequired = IsRequired };
        }
    }
}
