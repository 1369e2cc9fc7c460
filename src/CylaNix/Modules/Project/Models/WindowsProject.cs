/*
 * Windows project: sets ObjectType to "project_windows" and the inherited _type to "windows". Its
 * Load hides Project.Load with a typed cast.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class WindowsProject : Project
	{
		public WindowsProject() : base()
		{
			ObjectType = "project_windows";
			_type = "windows";
		}

		public static new WindowsProject Load(int id)
		{
			return (WindowsProject)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(WindowsProject), id)).Result;
		}
	}
}
