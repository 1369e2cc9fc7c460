/*
 * Internal contract for view models with an object type, a title and a loading flag. They also
 * raise events when loading begins, when it finishes, and on HTTP errors.
 */
using System;
using CylaNix.Network;

namespace CylaNix.Interfaces.ViewModels
{
    internal interface IBaseViewModel
    {
        event EventHandler BeginLoading;
        event EventHandler<HTTPErrorEventArgs> ErrorLoading;
        event EventHandler FinishedLoading;

        Boolean IsLoading { get; set; }
        String ObjectType { get; set; }
        String Title { get; set; }        
    }
}
