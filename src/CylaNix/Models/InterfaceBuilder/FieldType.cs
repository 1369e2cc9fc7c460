/*
 * Reads and writes one named value on a Model, keeping a display cell and an edit cell in step
 * with it. When Default is true, the value is a CLR property found by reflection; otherwise it is
 * an entry in the model's meta list. Assigning Model builds the cells and hooks the model's
 * Refreshed event, which refreshes both cells on the main thread. GetValue, SetValue,
 * GetDisplayValue, Validate and GenerateCells are virtual, so field kinds can replace them.
 */
using CylaNix.Interfaces;
using CylaNix.Interfaces.Cells;
using CylaNix.Interfaces.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.Objects;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder
{
    public class FieldType: IFieldType
    {
        public string Type { get; set; }

        protected Model model;

        /// <summary>
        /// Passed to GenerateCells on every model assignment; the base GenerateCells does not use
        /// it.
        /// </summary>
        protected int FieldId;

        protected Boolean IsRequired;

        /// <summary>
        /// Both cells are null until Model is first set, so Validate and the colour setters require
        /// a model to have been assigned.
        /// </summary>
        protected IDisplayCell _display_cell;
        protected IEditFieldCell _edit_cell;

        /// <summary>
        /// Setting rebuilds cells from the new model and moves the Refreshed hook to it; a null
        /// value throws.
        /// </summary>
        public Model Model
        {
            get
            {
                return model;
            }
            set
            {
                // Unhooks the old model so it no longer pushes refreshes into these cells.
                if (model != null) model.Refreshed -= this.Model_Refreshed;
                model = value;
                // Cells are rebuilt before the hook is attached, so they start from the new
                // model's current values.
                GenerateCells(this.FieldId);
                model.Refreshed += this.Model_Refreshed;
            }
        }

        private void Model_Refreshed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                this.DisplayCell.Value = GetDisplayValue();
                this.EditCell.Value = GetValue();
            });
        }

        public FieldOptions Settings { get; set; }

        public string Property { get; set; }

        public string Name { get; set; }

        public Boolean Default { get; set; }

        public Boolean ReadOnly { get; set; }

        public string Context { get; set; }

        public FieldType(string property, string name, FieldOptions settings, Boolean @default, int fieldId)
        {
            this.Property = property;
            this.Name = name;
            this.Settings = settings;
            this.Default = @default;

            this.FieldId = fieldId;
            // Read once here, so settings must be non-null and a later change to required does not
            // change IsRequired.
            this.IsRequired = (this.Settings.required == 1);
        }

        public IDisplayCell DisplayCell
        {
            get
            {
                return _display_cell;
            }
        }

        public IEditFieldCell EditCell
        {
            get
            {
                return _edit_cell;
            }
        }

        public virtual string GetValue()
        {
            string value = "";
            if (Model != null)
            {
                // Example: with Property "title" and Default true, this returns Model.title as
                // text, or "" when the property is missing or null. With Default false, it returns
                // meta["title"], or "" when the key is absent.
                if (Default == true)
                {
                    System.Reflection.PropertyInfo pinfo = Model.GetType().GetProperty(Property);
                    if (pinfo == null) return "";
                    object propertyValue = pinfo.GetValue(Model);
                    if (propertyValue != null)
                    {
                        value = propertyValue.ToString();
                    }
                }
                else
                {
                    if (Model.meta != null)
                    {
                        if (Model.meta.ContainsKey(Property) == true)
                        {
                            value = Model.meta[Property];
                        }
                    }
                }
            }
            return value;
        }

        public virtual void SetValue(string value)
        {
            // Related fields are never written here, and their display cell is not refreshed
            // either.
            if (this.Settings.related == 1)
                return;

            if (Model != null)
            {
                if (Default == true)
                {
                    System.Reflection.PropertyInfo pinfo = Model.GetType().GetProperty(Property);
                    if (pinfo == null) return;
                    // An empty string cannot convert to a number, so it is stored as 0.
                    if (string.IsNullOrEmpty(value) == true && (pinfo.PropertyType == typeof(int) || pinfo.PropertyType == typeof(decimal) || pinfo.PropertyType == typeof(double)))
                    {
                        pinfo.SetValue(Model, Convert.ChangeType("0", pinfo.PropertyType));
                    }
                    else
                    {
                        // Convert.ChangeType turns text into the property's type, so "42" becomes
                        // 42 for an int; text that does not parse throws FormatException.
                        pinfo.SetValue(Model, Convert.ChangeType(value, pinfo.PropertyType));
                    }
                }
                else
                {
                    // Creates meta on the first write, and an existing key is overwritten rather
                    // than added twice.
                    if (Model.meta == null)
                    {
                        Model.meta = new SortedList<string, string>();
                    }
                    if (Model.meta.ContainsKey(Property) == true)
                    {
                        Model.meta[Property] = value;
                    }
                    else
                    {
                        Model.meta.Add(Property, value);
                    }
                }
                // Only the display cell is refreshed; the edit cell keeps what the user typed.
                this.DisplayCell.Value = GetDisplayValue();
            }
        }

        public virtual string GetDisplayValue()
        {
            return GetValue();
        }

        public virtual Boolean Validate()
        {
            // Stores the edit text in the model first, so an input that then fails the required
            // check has already been written.
            SetValue(this.EditCell.Value);
            if(IsRequired)
            {
                // A required field with null or empty edit text is highlighted and fails;
                // otherwise Normalize runs on the edit cell and the check passes.
                if (string.IsNullOrEmpty(this.EditCell.Value))
                {
                    this.EditCell.Highlight();
                    return false;
                }
            }
            this.EditCell.Normalize();
            return true;
        }

        public event System.EventHandler OpenPage;
        protected void OnOpenPage(object sender, EventArgs e)
        {
            var Handle = OpenPage;
            if (Handle != null)
            {
                Handle(sender, e);
            }
        }

        public Xamarin.Forms.Color PrimaryColor
        {
            set
            {
                (this._display_cell as DisplayCell).PrimaryColor = value;
                (this._edit_cell as EditCell).PrimaryColor = value;
            }
        }

        public Xamarin.Forms.Color SecondaryColor
        {
            set
            {
                (this._display_cell as DisplayCell).SecondaryColor = value;
                (this._edit_cell as EditCell).SecondaryColor = value;
            }
        }
        /// <summary>
        /// The base version creates an EmptyCell for editing and a DisplayCell for display, filled
        /// from GetValue and GetDisplayValue.
        /// </summary>
        virtual public void GenerateCells(int id)
        {
            this._edit_cell = new EmptyCell(this.Name, GetValue());
            this._display_cell = new DisplayCell(this.Name, GetDisplayValue());
        }
    }
}
