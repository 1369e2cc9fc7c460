/*
 * Contract for a page that shows a Model, with a list of field names to hide.
 */
using System.Collections.Generic;
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.Pages.Objects
{
    public interface IView
    {
        Model Model { get; }
        List<string> HiddenFields { get; set; }
    }
}
