namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for company records.
	/// </summary>
	internal class CompanyFilesWidget : ObjectFilesWidget
	{//start class CompanyFilesWidget
		public CompanyFilesWidget() : base()
		{
			object_type = "company";
		}

	}//end class CompanyFilesWidget
}
