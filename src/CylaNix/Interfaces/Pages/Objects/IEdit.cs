/*
 * Contract for a page that edits a Model, with field names to hide and an ObjectSaved event.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.Pages.Objects
{
    public interface IEdit
    {
        event EventHandler ObjectSaved;        
        Model Model { get; }
        List<string> HiddenFields { get; set; }
    }
}
