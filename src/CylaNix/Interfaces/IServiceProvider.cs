/*
 * Contract for a service provider with separate Boot and Register steps.
 */
using System;

namespace CylaNix.Interfaces
{
    public interface IServiceProvider
    {
        void Boot();
        void Register();
    }
}
