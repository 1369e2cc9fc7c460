/*
 * A named set of columns for one object type, with a default flag. The fields property maps each
 * column, in list order, to its field's property name, building a new list on every read.
 */
using CylaNix.Interfaces.InterfaceBuilder;
using System;
using System.Collections.Generic;

namespace CylaNix.Models.InterfaceBuilder
{
    public class ColumnGroup
    {
        public int id { get; set; }
        public string name { get; set; }
        public string object_type { get; set; }
        public Boolean is_default { get; set; }
        public List<Column> columns { get; set; }

        public List<string> fields
        {
            get
            {
                List<string> cols = new List<string>();
                foreach(Column c in this.columns)
                {
                    // Needs columns to be set and every field_id to be positive, because field is
                    // null otherwise.
                    cols.Add(c.field.property);
                }
                return cols;
            }
        }

    }
}
