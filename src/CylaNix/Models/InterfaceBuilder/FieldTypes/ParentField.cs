/*
 * Edits the record's own parent link, which is held in Model.parent_type and Model.parent_id
 * rather than in the field's value. The display cell shows the parent's title and opens its page
 * on tap. The edit cell opens a Search page seeded with the current parent, and a picked object
 * updates the cell. Validate copies the cell's choice onto the model and refreshes the display
 * cell, so the model only changes when Validate runs.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using CylaNix.Views;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class ParentField : FieldType
    {
        public ParentField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "parent";
        }

        public override string GetDisplayValue()
        {
            if (!string.IsNullOrEmpty(base.Model.parent_type) && base.Model.parent_id > 0)
            {
                // Waits on the runtime lookup so the title is ready to return; a parent that is
                // not found, or no parent at all, shows "None".
                var obj = Task.Run(async () =>
                {
                    return await CylaNix.App.Runtime.Objects.GetInstance(Model.parent_type, Model.parent_id);
                }).Result;

                if (obj != null)
                {
                    return obj.title;
                }
            }

            return "None";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new DisplayCell(Name, GetDisplayValue());
            ((DisplayCell) _display_cell).Tapped += (object sender, EventArgs e) =>
            {
                // Model is read at tap time, so once Validate has stored a new parent, the tap
                // opens that parent's page, choosing "layout_view" when the type has layouts.
                if (Model.parent_id > 0 && !String.IsNullOrEmpty(Model.parent_type))
                {
                    var type = CylaNix.App.Runtime.Objects.GetPage(Model.parent_type, "view");
                    if (CylaNix.App.Runtime.Objects.GetRegisteredObject(Model.parent_type).hasLayouts)
                    {
                        type = CylaNix.App.Runtime.Objects.GetPage(Model.parent_type, "layout_view");
                    }
                    var page = (Xamarin.Forms.ContentPage)Activator.CreateInstance(type, Model.parent_type, Model.parent_id);

                    OnOpenPage(sender, new OpenPageArgs { Page = page, AsModal = false });
                }
            };

            _edit_cell = new EditParentCell(Name, Model.parent_type, Model.parent_id)
            {
                isRequired = IsRequired
            };

            ((CylaNix.Models.InterfaceBuilder.Cells.EditParentCell)_edit_cell).Tapped += (object sender, EventArgs e) =>
            {
                var objectPage = new Search(this.model.GetObjectType(), this.model.parent_type, this.model.parent_id);
                objectPage.Disappearing += (object s, EventArgs earg) =>
                {

                    // Leaving the search without a pick keeps the cell's previous parent, title
                    // and text.
                    if (objectPage.SelectedObject != null)
                    {
                        ((CylaNix.Models.InterfaceBuilder.Cells.EditParentCell)sender).Value = objectPage.SelectedObject.title;
                        ((CylaNix.Models.InterfaceBuilder.Cells.EditParentCell)sender).ParentID = objectPage.ParentID;
                        ((CylaNix.Models.InterfaceBuilder.Cells.EditParentCell)sender).ParentType = objectPage.ParentType;

                        ((EditParentCell)sender).UpdateText(objectPage.SelectedObject);
                    }
                };

                OnOpenPage(sender, new OpenPageArgs
                {
                    Page = objectPage,
                    AsModal = false
                });
            };
        }

        public override bool Validate()
        {
            Model.parent_id = ((EditParentCell)EditCell).ParentID;
            Model.parent_type = ((EditParentCell)EditCell).ParentType;
            // This runs a new lookup for the parent just stored, so the display cell matches the
            // model.
            DisplayCell.Value = GetDisplayValue();

            if (IsRequired)
            {
                // A required field fails with no parent type or with id 0; otherwise the cell is
                // normalized and the field passes.
                if (String.IsNullOrEmpty(Model.parent_type) || Model.parent_id == 0)
                {
                    EditCell.Highlight();
                    return false;
                }
            }

            EditCell.Normalize();
            return true;
        }
    }
}
