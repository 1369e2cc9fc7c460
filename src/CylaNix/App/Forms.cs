using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

using CylaNix.Models.InterfaceBuilder;

namespace CylaNix.App
{
    /// <summary>
    /// The forms of each object type. Callers change the forms they get (editing state, colours,
    /// handlers), so every call builds fresh copies from the loaded JSON.
    /// </summary>
    public class Forms
    {
        private List<JObject> _forms = new List<JObject>();

        public void Update(JToken forms)
        {
            _forms.Clear();

            foreach (JObject form in forms.Children())
            {
                _forms.Add(form);
            }
        }

        public List<Form> GetForms(string objectType)
        {
            return _forms.Select(x => x.ToObject<Form>()).Where(x => x.object_type == objectType).ToList();
        }

        /// <summary>
        /// The type's default form, else its first form, else null.
        /// </summary>
        public Form GetForm(string objectType)
        {
            List<Form> forms = GetForms(objectType);

            if (forms.Exists(x => x.@default))
                return forms.First(x => x.@default);

            return forms.FirstOrDefault();
        }
    }
}
