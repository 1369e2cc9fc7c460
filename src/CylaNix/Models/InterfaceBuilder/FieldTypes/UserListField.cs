/*
 * A field of type "user_list" that stores a user id and displays the matching user's display name
 * from the runtime's user list. Editing goes through a user list cell that receives the raw stored
 * id.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models;

namespace CylaNix.Models.InterfaceBuilder.FieldTypes
{
    public class UserListField : FieldType
    {
        public UserListField(string property, string name, FieldOptions settings, bool @default, int fieldId) : base(property, name, settings, @default, fieldId)
        {
            this.Type = "user_list";
        }

        public override string GetDisplayValue()
        {
            // An empty or non-numeric value leaves user_id at 0, so it shows "None".
            int user_id;
            int.TryParse(GetValue(), out user_id);
            // An id that parses but matches no user also shows "None"; the list is fetched a
            // second time to read the name.
            if (user_id > 0 && App.Runtime.Users.GetUsers().Exists(x => x.id == user_id))
                return App.Runtime.Users.GetUsers().First(x => x.id == user_id).display_name;
            return "None";
        }

        public override void GenerateCells(int id)
        {
            _display_cell = new Cells.DisplayCell(Name, GetDisplayValue());
            _edit_cell = new Cells.EditUserListCell(Name, GetValue()) { isRequired = IsRequired };
        }
    }        
}
