/*
 * Internal contract for a page that exposes the Model it lays out.
 */
using CylaNix.Models.Objects;

namespace CylaNix.Interfaces.Pages.Objects
{
    internal interface ILayoutView
    {
        Model Model { get; }        
    }
}
