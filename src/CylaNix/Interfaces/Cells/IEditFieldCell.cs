/*
 * Contract for an editable text cell with highlight and normal looks, plus a highlighted flag.
 */
using System;

namespace CylaNix.Interfaces.Cells
{
    public interface IEditFieldCell
    {
        String Value { get; set; }
        void Highlight();
        void Normalize();
        bool isHighlighted { get; set; }
    }
}
