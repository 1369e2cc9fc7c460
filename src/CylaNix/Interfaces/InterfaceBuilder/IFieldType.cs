/*
 * Contract for a form field with a string value, a display form, and cell generation by an integer
 * id.
 */
using System;

namespace CylaNix.Interfaces.InterfaceBuilder
{
    public interface IFieldType
    {
        String GetValue();
        void SetValue(String value);
        String GetDisplayValue();
        void GenerateCells(Int32 id);        
    }
}
