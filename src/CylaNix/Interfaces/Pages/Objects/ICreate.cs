/*
 * Contract for a page that creates a Model under a parent given by type and id, and raises
 * ObjectSaved.
 */
using System;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.Pages.Objects
{
    public interface ICreate
    {
        event EventHandler ObjectSaved;
        Model Model { get; }
        String ParentType { get; set; }
        Int32 ParentID { get; set; }
    }
}
