/*
 * Per-field settings that FieldType reads. Integer switches use 1 for on: required makes the field
 * mandatory in Validate, and related stops SetValue from writing anything.
 */
namespace CylaNix.Models.InterfaceBuilder
{
    public class FieldOptions
    {
        public int formula { get; set; }
        public int required { get; set; }
        public int duplicate { get; set; }
        public string duplicate_from { get; set; }
        public int textarea_rows { get; set; }
        public int upload_multiple { get; set; }
        public string dropdown_default { get; set; }
        public string dropdown_options { get; set; }
        public string[] boolean { get; set; }
        public string[] formula_fields { get; set; }
        public string formula_string { get; set; }
        public string object_type { get; set; }
        public int related { get; set; }
        public string related_object { get; set; }
        public string related_key { get; set; }
        public string related_property { get; set; }
    }
}
