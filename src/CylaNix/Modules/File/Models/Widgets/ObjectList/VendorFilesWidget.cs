namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for vendor records.
	/// </summary>
	internal class VendorFilesWidget : ObjectFilesWidget
	{//start class VendorFilesWidget
		public VendorFilesWidget() : base()
		{
			object_type = "vendor";
		}

	}//end class VendorFilesWidget
}
