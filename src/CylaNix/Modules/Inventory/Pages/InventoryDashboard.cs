/*
 * Builds a placeholder page whose only content is a stack holding one title label.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.Inventory.Pages
{
    public class InventoryDashboard: ContentPage
    {
        public InventoryDashboard()
        {
            StackLayout stacklayout = new StackLayout();
            stacklayout.Children.Add(new Label { Text = "Inventory Dashboard" });
            Content = stacklayout;
        }
    }
}
