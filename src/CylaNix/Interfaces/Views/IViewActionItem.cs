/*
 * Contract for a titled action item with an ACL string, a tap handler and an OpenPageEvent
 * carrying OpenPageArgs.
 */
using System;
using Xamarin.Forms;
using CylaNix.Views;

namespace CylaNix.Interfaces.Views
{
    public interface IViewActionItem
    {
        event EventHandler<OpenPageArgs> OpenPageEvent;

        String Title { get; }
        String ACL { get; }

        void TappedEvent(object sender, EventArgs e);
    }
}
