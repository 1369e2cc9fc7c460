/*
 * Keeps a registry of field types, each keyed by a type string and mapped to a model Type that
 * GetInstance builds by reflection, with unknown keys falling back to the "text" entry. It also
 * holds the current list of Field records, which UpdateFields replaces from a JSON array before
 * raising FieldsLoaded. GetFields returns every record or only those whose object_type matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaNix.Models.InterfaceBuilder;
using Newtonsoft.Json.Linq;

namespace CylaNix.Services
{
    public class Fields
    {
        protected List<RegisteredFieldType> types = new List<RegisteredFieldType>();
        
        public void RegisterFieldType(string type, string name, Type model)
        {
            // The first registration of a type key wins, and later calls with the same key are
            // ignored, so a model cannot be replaced.
            if (types.Where(x => x.Type == type).Count() == 0)
            {
                types.Add(new RegisteredFieldType
                {
                    Name = name,
                    Type = type,
                    Model = model
                });
            }
        }

        public List<RegisteredFieldType> GetRegisteredFieldTypes() { return types; }

        public FieldType GetInstance(string type, string property, string name, FieldOptions options, int @default, int fieldId)
        {
            RegisteredFieldType data;
            if (types.Exists(x => x.Type == type))
            {
                data = types.Where(x => x.Type == type).First();
            }
            else
            {
                // If "text" was never registered, First throws InvalidOperationException.
                data = types.Where(x => x.Type == "text").First(); //return a default field
            }
			// The model needs a constructor taking (string, string, string, FieldOptions, bool,
			// int); only @default == 1 becomes true, so 2 gives false.
			return (FieldType) Activator.CreateInstance(
				data.Model, property, name, options, @default == 1, fieldId);
        }
		
		private List<Field> fields = new List<Field>();
		
		public event EventHandler FieldsLoaded;
		
		public void UpdateFields(JToken fields)
		{
			this.fields.Clear();
			// Each child must be a JSON object, or the foreach cast throws.
			foreach(JObject item in fields.Children()) {
				var fieldItem = item.ToObject<Field>();
				this.fields.Add(fieldItem);
			}
			// Handlers run only after the whole list has been replaced.
			OnFieldsLoaded();
		}
		
		public List<Field> GetFields()
		{
			return fields;
		}
		
		public List<Field> GetFields(string objectType)
		{
			return fields.Where(x => x.object_type == objectType).ToList();
		}
		
		public void OnFieldsLoaded()
		{
			FieldsLoaded?.Invoke(this, new EventArgs());
		}
    }

    public class RegisteredFieldType
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public Type Model { get; set; }
    }
}
