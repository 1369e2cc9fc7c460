/*
 * Contract for a cell that shows one text value, readable and replaceable.
 */
using System;

namespace CylaNix.Interfaces.Cells
{
    public interface IDisplayCell
    {
        String Value { get; set; }
    }
}
