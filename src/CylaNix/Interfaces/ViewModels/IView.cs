/*
 * Internal contract for a view model that loads an object by type name, CLR type and id, along
 * with a Form.
 */
using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.ViewModels
{
    internal interface IView
    {
        Model Object { get; set; }
        Form Form { get; set; }
        Type ModelType { get; set; }
        Int32 ObjectID { get; set; }
        String ObjectType { get; set; }
        void Load();
    }
}
