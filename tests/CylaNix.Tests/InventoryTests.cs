/*
 * Drives the CRM app, signed in as admin, through the Inventory module: the item list and its scan
 * search, item creation, an item's UPCs, alternates and stock records, the bin and price-level
 * fields, and the list views for orders, picking, deliveries, receiving and warehouses. Each step
 * taps a shown label and waits for the text the screen should then hold. All the tests share one
 * server, so records one of them adds can show up for the tests after it.
 */
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM module Inventory, on the phone as the app joins it.</summary>
    public class InventoryTests : IClassFixture<ServerFixture>
    {
        const string Scanner = "\uf488", Plus = "\uf067", Check = "\uf00c", Save = "\uf0c7", Trash = "\uf1f8", Search = "\uf002", Open = "\uf054", Edit = "\uf040";

        readonly ServerFixture server;

        public InventoryTests(ServerFixture server) => this.server = server;

        PhoneProcess LoggedIn() => PhoneProcess.CrmAdmin(server.Host);

        /// <summary>
        /// Waits for the entry as a menu row, with a space before the label and "&gt;" after it, so
        /// text elsewhere with the same words isn't mistaken for it, then taps it and waits for the
        /// expected screen text.
        /// </summary>
        static void Menu(PhoneProcess phone, string entry, string shown)
        {
            phone.Send("tap Menu").WaitFor(" " + entry + ">");
            phone.Send("tap " + entry).WaitFor(shown);
        }

        [Fact]
        public void ItemListShowsTheItemsAndAScannedCodeFindsItsItem()
        {
            using var phone = LoggedIn();
            Menu(phone, "Inventory", "Inventory Dashboard");
            Menu(phone, "Items", "Pipe Wrench 14 in");
            // The scan command sets the code the scanner returns; tapping the Scanner button runs
            // it.
            phone.Send("scan 012345678912").Send("tap " + Scanner);
            // The code fills the search box and exactly one item row follows, ended by a blank
            // line.
            phone.WaitFor("[Search: 012345678912]\n<Active Claw Hammer 20 oz " + Open + ">\n\n");
        }

        [Fact]
        public void ANewItemIsSavedWithItsPackaging()
        {
            using var phone = LoggedIn();
            Menu(phone, "Items", "Claw Hammer 16 oz");
            // The new-item form shows an empty Packaging field.
            phone.Send("tap " + Plus).WaitFor("[Packaging: ]");
            phone.Send("type Name Test Saw").Send("type Packaging Box of 1").Send("tap " + Check).WaitFor("Save Changes?");
            phone.Send("tap Yes").WaitFor("<Test Saw " + Open + ">");
            phone.Send("tap Test Saw").WaitFor("<Packaging Box of 1>");
        }

        [Fact]
        public void ItemViewAddsEditsAndDeletesAUpcAndAddsAnAlternate()
        {
            using var phone = LoggedIn();
            Menu(phone, "Items", "Claw Hammer 16 oz");
            phone.Send("tap Claw Hammer 16 oz").WaitFor("Location: A-A-01-01 Lot: LOT-2401");
            phone.WaitFor("<Active Replacement Handle, 16 oz Hammer " + Open + ">");
            phone.Send("tap " + Plus).WaitFor("Add UPC");
            // Add UPC's code field has the label Type.
            phone.Send("type Type 555000111222").Send("tap " + Check).WaitFor("<555000111222 " + Open + ">");
            phone.Send("tap 555000111222").WaitFor("Edit UPC");
            phone.Send("type Type 555000111333").Send("tap " + Save).WaitFor("<555000111333 " + Open + ">");
            phone.Send("tap 555000111333").WaitFor("Edit UPC");
            phone.Send("tap " + Trash).WaitFor("Are you sure you want to delete this UPC?");
            // With the added code deleted, the item's remaining Case UPC is again the last row
            // before the Inventory section.
            phone.Send("tap Yes").WaitFor("<112345678902 Case " + Open + ">\nInventory");
            phone.Send("tap " + Search).WaitFor("Select Item");
            phone.Send("type Search Pipe").WaitFor("Pipe Wrench 14 in");
            phone.Send("tap Pipe Wrench 14 in").WaitFor("Location: A-A-01-01");
            // The view reloads as it reappears, while the alternate is still being added: open it again.
            phone.Send("back").WaitFor("[Search: ]");
            // The alternate now shows as the row before Sub Items.
            phone.Send("tap Claw Hammer 16 oz").WaitFor("<Active Pipe Wrench 14 in " + Open + ">\nSub Items");
            phone.Send("tap Inventory > " + Plus).WaitFor("Create Inventory Record");
            phone.Send("type Quantity 5").Send("tap " + Check).WaitFor("Save Changes?");
            // The new stock record shows a quantity of 5 with none available.
            phone.Send("tap Yes").WaitFor("Qty: 5 Available: 0");
            // Each stock record once: the oldest, LOT-2401, ends the widget's rows.
            Thread.Sleep(2000);
            // After two seconds for late reloads, the oldest record's row, with 20 available, must
            // be followed directly by the Alternate Items heading and not by another row, which
            // would mean repeated records.
            Assert.DoesNotContain("Available: 20 " + Open + ">\n<", phone.Send("show").WaitFor("Available: 20 " + Open + ">\nAlternate Items"));
        }

        [Fact]
        public void InventoryBinFieldSelectsABinByWarehouseAndLocationAndTheFormSavesIt()
        {
            using var phone = LoggedIn();
            Menu(phone, "Items", "Claw Hammer 16 oz");
            phone.Send("tap Claw Hammer 16 oz").WaitFor("Location: A-A-01-01 Lot: LOT-2402");
            phone.Send("tap LOT-2402").WaitFor("<Bin A-A-01-01>");
            phone.Send("tap " + Edit).WaitFor("Edit Inventory Record");
            // The Bin field opens a picker where the warehouse and the location are chosen one at
            // a time.
            phone.Send("tap Bin").WaitFor("Select Bin");
            phone.Send("tap Warehouse").WaitFor("Select Warehouse");
            phone.Send("type Search Main").WaitFor("Main Warehouse " + Open);
            phone.Send("tap Main Warehouse").WaitFor("<Warehouse Main Warehouse>");
            // Once saved, the picker's result shows as the bin's location code.
            phone.Send("type Location B-A-01-01").Send("tap " + Check).WaitFor("<Bin B-A-01-01>");
            phone.Send("tap " + Check).WaitFor("Save Changes?");
            // The saved record keeps its lot, vendor and quantity next to the new bin.
            phone.Send("tap Yes").WaitFor("<Bin B-A-01-01>\n<Lot LOT-2402>\n<Vendor Grace Hopper>\n<Quantity 12>");
        }

        [Fact]
        public void ClientPriceLevelFieldOffersTheServersPriceLevels()
        {
            using var phone = LoggedIn();
            Menu(phone, "Clients", "Olivia Smith");
            phone.Send("tap Olivia Smith").WaitFor("Quick Note");
            phone.Send("tap " + Edit).WaitFor("Edit Olivia Smith");
            // The Price Level field sits on the Address tab of the client's edit form and starts
            // empty.
            phone.Send("tap Address").WaitFor("[Price Level: ]");
            // The typed text picks the matching price level, and the saved field below shows only
            // its number.
            phone.Send("type Price 3: Wholesale").Send("tap " + Check).WaitFor("Save Changes?");
            phone.Send("tap Yes").WaitFor("Quick Note");
            phone.Send("tap Address").WaitFor("<Price Level 3>");
        }

        [Fact]
        public void OrderPickingDeliveryReceivingAndWarehouseListsOpenTheirViews()
        {
            using var phone = LoggedIn();
            // Each entry names a menu row, a record on that list, and text that must show once the
            // record is opened.
            foreach (var (entry, record, shown) in new[]
            {
                ("Sales Orders", "Sales Order #1", "Client Olivia Smith"),
                ("Purchase Orders", "Purchase Order #1", "Vendor Grace Hopper"),
                ("Picking", "Picking #1", "Picker Sam Seller"),
                ("Deliveries", "Delivery #1", "Sales Order Sales Order #1"),
                ("Receiving", "Acme spring restock", "<Name Acme spring restock>\n<Purchase Order Purchase Order #1>\n<Vendor Grace Hopper>"),
                ("Warehouses", "Main Warehouse", "Street 400 Industrial Pkwy")
            })
            {
                Menu(phone, entry, record);
                phone.Send("tap " + record).WaitFor(shown);
            }
        }
    }
}
