namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for abundance_message records.
	/// </summary>
	internal class AbundanceMessageFilesWidget : ObjectFilesWidget
	{//start class AbundanceMessageFilesWidget
		public AbundanceMessageFilesWidget() : base()
		{
			object_type = "abundance_message";
		}

	}//end class AbundanceMessageFilesWidget
}
