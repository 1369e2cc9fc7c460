/*
 * Links a record to another object whose type comes from Settings.object_type and whose id is the
 * field's stored value. The display cell shows that object's title and opens its page on tap. The
 * edit cell opens a Search page, and when that page closes the chosen id and type are copied onto
 * the cell. Validate writes the cell's ParentID back as the field's value, so GenerateCells must
 * run before Validate, and every path reads Settings, so it must be set.
 */
using System;
using System.Threading.Tasks;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using CylaNix.Views;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class ObjectField : FieldType
    {
        public ObjectField(string property, string name, FieldOptions settings, bool @default, int fieldId) :
            base(property, name, settings, @default, fieldId)
        {
            Type = "object";
        }

        public override string GetDisplayValue()
        {
            if (!string.IsNullOrEmpty(Settings.object_type) &&
                int.TryParse(GetValue(), out var id) && id > 0)
            {
                // The lookup runs on a worker task and this call waits for its result, so the
                // title is known before the display cell is built; an object that is not found
                // shows "None".
                var obj = Task.Run(async () =>
                {
                    return await CylaNix.App.Runtime.Objects.GetInstance(Settings.object_type, id);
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
            // The id is parsed once here, and the display tap below uses this captured value, so a
            // later pick in the edit cell does not change which object that tap opens.
            int.TryParse(GetValue(), out var value);

            _display_cell = new DisplayCell(Name, GetDisplayValue());
            ((DisplayCell) _display_cell).Tapped += (object sender, EventArgs e) =>
            {
                if (value > 0 && !String.IsNullOrEmpty(Settings.object_type))
                {
                    var type = CylaNix.App.Runtime.Objects.GetPage(Settings.object_type, "view");
                    // Object types registered with layouts open their "layout_view" page instead
                    // of "view"; the page type needs a constructor taking the object type and the
                    // id.
                    if (CylaNix.App.Runtime.Objects.GetRegisteredObject(Settings.object_type).hasLayouts)
                    {
                        type = CylaNix.App.Runtime.Objects.GetPage(Settings.object_type, "layout_view");
                    }
                    var page = (Xamarin.Forms.ContentPage)Activator.CreateInstance(type, Settings.object_type, value);

                    OnOpenPage(sender, new OpenPageArgs { Page = page, AsModal = false });
                }
            };

            _edit_cell = new EditObjectCell(Name, Settings.object_type, value)
            {
                isRequired = IsRequired
            };

            ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)_edit_cell).Tapped += (object sender, EventArgs e) =>
            {
                // The search starts from the cell's current id, so an object picked earlier stays
                // when the search is left without a selection.
                var objectPage = new Search(this.model.GetObjectType(), Settings.object_type, ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentID);
                objectPage.DisplayTypeSelector = false;
                objectPage.Disappearing += (object s, EventArgs earg) =>
                {
                    ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentID = objectPage.ParentID;
                    ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).ParentType = objectPage.ParentType;

                    // ParentID and ParentType are copied even when nothing was picked, but the
                    // shown title only changes when an object was selected.
                    if (objectPage.SelectedObject != null)
                    {
                        ((CylaNix.Models.InterfaceBuilder.Cells.EditObjectCell)sender).Value = objectPage.SelectedObject.title;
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
            // The value is stored before the required check, so an empty pick is saved as "0" even
            // when validation then fails.
            SetValue(((EditObjectCell)EditCell).ParentID.ToString());

            if (IsRequired)
            {
                // A required field fails without an object type or with id 0; a field that is not
                // required always passes and is normalized.
                if (String.IsNullOrEmpty(Settings.object_type) || ((EditObjectCell) EditCell).ParentID == 0)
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
