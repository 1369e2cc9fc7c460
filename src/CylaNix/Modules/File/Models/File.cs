/*
 * Holds one file record as a bindable model; each setter stores its value and raises
 * OnPropertyChanged with the property's name. object_id and object_type tie the file to the record
 * it belongs to. type holds the MIME type that the file view page checks, and url is the address
 * its image or web view loads. Load fetches one file by id and blocks until the async loader
 * finishes.
 */
using CylaNix;

using System;
using System.Threading.Tasks;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;

namespace CylaNix.Modules.File.Models
{
    using Task = System.Threading.Tasks.Task;
    public class File : CylaNix.Models.Objects.Model
	{//start class File
		#region "Property private vars"

		private int _object_id;
		private string _object_type;
		private string _filename;
		private string _type;
		private string _path;
		private string _icon;
		private string _url;

		#endregion

		#region "Public properties"

		public int object_id
		{
			get { return _object_id; }
			set
			{
				_object_id = value;
				OnPropertyChanged("object_id");
			}
		}

		public string object_type
		{
			get { return _object_type; }
			set
			{
				_object_type = value;
				OnPropertyChanged("object_type");
			}
		}

		public string filename
		{
			get { return _filename; }
			set
			{
				_filename = value;
				OnPropertyChanged("filename");
			}
		}

		public string type
		{
			get { return _type; }
			set
			{
				_type = value;
				OnPropertyChanged("type");
			}
		}

		public string path
		{
			get { return _path; }
			set
			{
				_path = value;
				OnPropertyChanged("path");
			}
		}

		public string icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				OnPropertyChanged("icon");
			}
		}

		public string url
		{
			get { return _url; }
			set
			{
				_url = value;
				OnPropertyChanged("url");
			}
		}

		#endregion

		public File() : base()
		{
			this.ObjectType = "file";		
		}

		public static File Load(int id)
		{//start Load
			// Runs the async loader on a thread-pool task and blocks on Result; the cast expects a
			// File back for typeof(File).
			return (File)Task.Run(async () =>  { return await Load(typeof(File), id); } ).Result;
		}//end Load

	}//end class File
}
