namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for inventory_item records.
	/// </summary>
	internal class InventoryItemFilesWidget : ObjectFilesWidget
	{//start class InventoryItemFilesWidget
		public InventoryItemFilesWidget() : base()
		{
			object_type = "inventory_item";
		}

	}//end class InventoryItemFilesWidget
}
