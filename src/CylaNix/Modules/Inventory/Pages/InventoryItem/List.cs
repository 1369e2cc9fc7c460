/*
 * Adds a toolbar button to the shared object list page that scans a barcode with the device camera
 * and runs the page's search on the decoded text.
 */
using System;
using Xamarin.Forms;
using ZXing;

namespace CylaNix.Modules.Inventory.Pages.InventoryItem
{
    class List : CylaNix.Pages.Object.List
    {
        public List(string objectType, string capability) 
            : base(objectType, capability) { }

        protected override void SetupPage()
        {
            base.SetupPage();
            // The scan button is appended after the base setup's toolbar items.
            ToolbarItems.Add(new ToolbarItem(FontAwesome.Scanner, "", ScanButton_Clicked)); 
        }

        async void ScanButton_Clicked()
        {
            var scanner = new ZXing.Mobile.MobileBarcodeScanner();
            var result = await scanner.Scan();

            // A null result leaves the search box and list unchanged.
            if (result != null)
            {
                SearchObjects.Text = result.Text;
                // The decoded text is first written into the search box, so the executed search
                // uses it.
                SearchObjects.SearchCommand.Execute(SearchObjects);
            }
        }
    }
}
