namespace CylaNix.Modules.File.Models.Widgets.ObjectList
{
	/// <summary>
	/// Files list for client records.
	/// </summary>
	internal class ClientFilesWidget : ObjectFilesWidget
	{//start class ClientFilesWidget
		public ClientFilesWidget() : base()
		{
			object_type = "client";
		}

	}//end class ClientFilesWidget
}
