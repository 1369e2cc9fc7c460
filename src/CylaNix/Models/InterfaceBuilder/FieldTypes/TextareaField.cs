/*
 * A field of type "textarea" whose read-only cell shows only ">" instead of the text, while
 * editing happens on a separate page. Tapping the edit cell opens a TextArea page filled with the
 * cell's value. When that page disappears, its text is written back into the cell.
 */
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Pages;
using System;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class TextareaField : FieldType
    {
        public TextareaField(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "textarea";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, ">");
            _edit_cell = new EditTextAreaCell(Name, GetValue()) { isRequired = IsRequired };
            (_edit_cell as EditTextAreaCell).Tapped += (object sender, EventArgs e) =>
            {
                var page = new TextArea() { Text = (sender as EditTextAreaCell).Value };
                page.Disappearing += (object s, EventArgs erg) =>
                {
                    (sender as EditTextAreaCell).Value = page.Text;
                };
                OnOpenPage(sender, new Views.OpenPageArgs() { Page = page, AsModal = false });
            };
        }
    }
}
