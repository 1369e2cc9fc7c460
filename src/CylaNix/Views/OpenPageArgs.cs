/*
 * Event data naming a page to open and whether to show it modally.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Views
{
    public class OpenPageArgs : EventArgs
    {
        public Page Page
        {
            get; set;
        }

        public bool AsModal
        {
            get; set;
        }
    }
}
