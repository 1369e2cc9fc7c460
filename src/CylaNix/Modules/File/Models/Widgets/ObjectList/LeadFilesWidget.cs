namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for lead records.
	/// </summary>
	internal class LeadFilesWidget : ObjectFilesWidget
	{//start class LeadFilesWidget
		public LeadFilesWidget() : base()
		{
			object_type = "lead";
		}

	}//end class LeadFilesWidget
}
