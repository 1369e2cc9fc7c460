/*
 * A form section whose Fields hold rows of fields; a panel whose type is "tab" starts a new tab in
 * Form.Render.
 */
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;

namespace CylaNix.Models.InterfaceBuilder
{
    public class Panel
    {
        public List<List<Field>> Fields { get; set; } = new List<List<Field>>();
        public int id { get; set; }
        public string title { get; set; }
        public string view_capability { get; set; }
        public string edit_capability { get; set; }
        public string type { get; set; }
    }
}
