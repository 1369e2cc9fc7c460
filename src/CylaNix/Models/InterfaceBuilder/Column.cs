/*
 * One column of a column group, tied to a field by field_id. The field property looks that id up
 * in the runtime field list on every read. It returns null for ids of zero or less and throws when
 * no field matches.
 */
using CylaNix.Interfaces.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Services;
using System.Collections.Generic;
using System.Linq;

namespace CylaNix.Models.InterfaceBuilder
{
    public class Column
    {
        public int id { get; set; }
        public int sort_order { get; set; }
        public int field_id { get; set; }
        public SortedList<string, string> settings { get; set; }

        public Field field
        {
            get
            {
                if(field_id > 0)
                {
                    return App.Runtime.Fields.GetFields().First(x => x.id == field_id);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
