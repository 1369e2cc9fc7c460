/*
 * A form field type tagged "abundance_review_rating" that renders as a plain display cell built
 * from the display value plus a rating editor.
 */
using System;
using System.Data.Common;
using Newtonsoft.Json;


using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder;


namespace CylaNix.Modules.Abundance.Models.FieldTypes
{
    public class AbundanceReviewRatingField : FieldType
    {
        public AbundanceReviewRatingField(String property, String name, FieldOptions settings, bool @default, int fieldId)
            : base(property, name, settings, @default, fieldId)
        {
            this.Type = "abundance_review_rating";
        }

        public override void GenerateCells(int id)
        {
            this._display_cell = new DisplayCell(Name, GetDisplayValue());
            // The editor is seeded with the current value and copies IsRequired, so the editor
            // carries the field's required setting.
            this._edit_cell = new EditAbundanceReviewRating(Name, GetValue()) {isRequired = this.IsRequired};
        }
    }
}
