using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

using CylaNix.Models.InterfaceBuilder;

namespace CylaNix.App
{
    /// <summary>
    /// The widget layouts, by context: an object type, or "dashboard" for the start page. A
    /// rendered layout keeps its widgets, so every call builds a fresh copy from the loaded JSON.
    /// </summary>
    public class Layouts
    {
        private List<JObject> _layouts = new List<JObject>();

        public void Update(JToken layouts)
        {
            _layouts.Clear();

            foreach (JObject layout in layouts.Children())
            {
                _layouts.Add(layout);
            }
        }

        /// <summary>
        /// The context's default layout, else its first layout, else null.
        /// </summary>
        public Layout GetLayout(string context)
        {
            List<Layout> layouts = _layouts.Select(x => x.ToObject<Layout>()).Where(x => x.context == context).ToList();

            if (layouts.Exists(x => x.is_default))
                return layouts.First(x => x.is_default);

            return layouts.FirstOrDefault();
        }
    }
}
