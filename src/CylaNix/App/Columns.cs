using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

using CylaNix.Models.InterfaceBuilder;

namespace CylaNix.App
{
    /// <summary>
    /// The list column groups of each object type, and the group chosen as default per type.
    /// </summary>
    public class Columns
    {
        private List<ColumnGroup> _columnGroups = new List<ColumnGroup>();

        /// <summary>
        /// Column group id by object type.
        /// </summary>
        public IDictionary<string, int> DefaultColumns { get; private set; } = new Dictionary<string, int>();

        public void Update(JToken columnGroups)
        {
            _columnGroups.Clear();

            foreach (JObject group in columnGroups.Children())
            {
                _columnGroups.Add(group.ToObject<ColumnGroup>());
            }
        }

        public void UpdateDefaultColumns(JToken defaultColumns)
        {
            DefaultColumns = defaultColumns.ToObject<Dictionary<string, int>>();
        }

        public List<ColumnGroup> GetColumnGroups(string objectType)
        {
            return _columnGroups.Where(x => x.object_type == objectType).ToList();
        }

        /// <summary>
        /// The group to list the type with; chosen by Objects.GetColumns.
        /// </summary>
        public ColumnGroup GetColumns(string objectType)
        {
            return Runtime.Objects.GetColumns(objectType);
        }
    }
}
