/*
 * Contract for a list page that accepts filters and loads its initial data.
 */
using CylaNix.Models;

namespace CylaNix.Interfaces.Pages.Objects
{
    public interface IList
    {
        void AddFilter(Filter filter);
        void LoadInitialData();
    }
}
