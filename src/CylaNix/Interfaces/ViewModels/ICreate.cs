using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.ViewModels
{
    /// <summary>
    /// View model of a new record's form; the parent fields go onto the new record.
    /// </summary>
    internal interface ICreate
    {
        Model Object { get; set; }
        Form Form { get; set; }
        Type ModelType { get; set; }
        Int32 ParentId { get; set; }
        String ParentType { get; set; }
        String ObjectType { get; set; }
        void Load();
    }
}
