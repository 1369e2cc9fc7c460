using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.ViewModels
{
    /// <summary>
    /// Same shape as IView: the record is loaded by type and id and shown through a Form.
    /// </summary>
    internal interface IEdit
    {
        Model Object { get; set; }
        Form Form { get; set; }
        Type ModelType { get; set; }
        Int32 ObjectID { get; set; }
        String ObjectType { get; set; }
        void Load();
    }
}
