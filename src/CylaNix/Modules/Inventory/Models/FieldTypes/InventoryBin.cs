/*
 * A form field that ties an inventory record to a storage bin. It shows the bin's title, and when
 * the edit cell is tapped it opens a bin picker. Once the picker closes, the chosen bin is copied
 * back into the model and the edit cell.
 */
using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Modules.Inventory.Cells;
using CylaNix.Modules.Inventory.Modals;
using CylaNix.Views;


namespace CylaNix.Modules.Inventory.Models.FieldTypes
{
    class InventoryBin : FieldType
    {
        public InventoryBin(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            Type = "inventory_bin";
        }
        public override string GetDisplayValue()
        {
            var binInventory = (Inventory)model;
            // Shows the title of the bin object held on the model, not the raw id value; with no
            // bin set it reads "None".
            if (binInventory.bin != null) return binInventory.bin.title;
            return "None";
        }

        public override void GenerateCells(int id)
        {
            // A value that doesn't parse, such as an empty one, leaves binId at 0.
            int.TryParse(GetValue(), out int binId);

            _display_cell = new DisplayCell(Name, GetDisplayValue());
            _edit_cell = new EditInventoryBin(Name, GetDisplayValue(), binId);
            ((EditInventoryBin)_edit_cell).Tapped += (sender, e) =>
            {
                var binSelect = new SelectInventoryBin((Inventory)model);
                // The choice is read when the picker disappears; if nothing was selected, the
                // model and cell keep their current bin.
                binSelect.Disappearing += (s, earg) =>
                {
                    if (binSelect.SelectedBin != null)
                    {
                        ((Inventory)model).bin = binSelect.SelectedBin;
                        ((EditInventoryBin)_edit_cell).Value = binSelect.SelectedBin.id.ToString();
                        ((EditInventoryBin)_edit_cell).UpdateDisplayValue(binSelect.SelectedBin.title);
                    }
                };
                OnOpenPage(sender, new OpenPageArgs() { Page = binSelect, AsModal = false });
            };
        }
    }
}
