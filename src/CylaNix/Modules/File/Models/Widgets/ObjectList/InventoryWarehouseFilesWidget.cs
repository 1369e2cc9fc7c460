namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for inventory_warehouse records.
	/// </summary>
	internal class InventoryWarehouseFilesWidget : ObjectFilesWidget
	{//start class InventoryWarehouseFilesWidget
		public InventoryWarehouseFilesWidget() : base()
		{
			object_type = "inventory_warehouse";
		}

	}//end class InventoryWarehouseFilesWidget
}
