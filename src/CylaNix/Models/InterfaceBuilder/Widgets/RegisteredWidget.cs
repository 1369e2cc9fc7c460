/*
 * Describes one widget type that can be registered: its slug, title, object-type context,
 * visibility and uniqueness flags, and the Type to build. GetInstance creates a fresh widget from
 * that Type on each call.
 */
using System;
namespace CylaNix.Models.InterfaceBuilder.Widgets
{
    public class RegisteredWidget
    {
        public string Slug { get; set; }
        public Type Model { get; set; }
        public Boolean Visible { get; set; } = true;
        public string Title { get; set; }
        public Boolean Unique { get; set; } = true;
        public string Context { get; set; }

        public RegisteredWidget(string slug, string name, string object_type, Type type, Boolean @public=true, Boolean unique=true)
        {
            Slug = slug;
            Title = name;
            Context = object_type;
            Model = type;
            Visible = @public;
            Unique = unique;
        }
        public Widget GetInstance() {
            // Needs a public parameterless constructor on Model. The cast throws
            // InvalidCastException if Model is not a Widget.
            return (Widget)Activator.CreateInstance(Model);
        }
    }
}
