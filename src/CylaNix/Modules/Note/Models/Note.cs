/*
 * Note record with a name, raw content and rendered content; each setter raises a change notice
 * under its own name. Load waits on the shared Model.Load.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Note.Models
{
	public class Note : Model
	{
		private string _name;
		public string name {
			get { return _name;  }
			set {
				_name = value;
				OnPropertyChanged("name");
			}
		}

		private string _content;
		public string content {
			get { return _content;  }
			set {
				_content = value;
				OnPropertyChanged("content");
			}
		}

		/// <summary>
		/// ViewNote binds its HTML source to "rendered_content", so this notice name must stay
		/// unchanged.
		/// </summary>
		private string _rendered_content;
		public string rendered_content {
			get { return _rendered_content;  }
			set {
				_rendered_content = value;
				OnPropertyChanged("rendered_content");
			}
		}

		public Note()
		{
			ObjectType = "note";
		}

		public static Note Load(int id)
		{
			return (Note)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(Note), id)).Result;
		}
	}
}
