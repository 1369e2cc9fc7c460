/*
 * Internal contract for a view model that loads an object, identified by type name, CLR type and
 * id, together with a Layout.
 */
using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.ViewModels
{
    internal interface ILayoutView
    {
        Model Object { get; set; }
        Layout Layout { get; set; }
        Type ModelType { get; set; }
        Int32 ObjectID { get; set; }
        String ObjectType { get; set; }        
        void Load();
    }
}
