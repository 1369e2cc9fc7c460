/*
 * Solar project: sets ObjectType to "project_solar" and the inherited _type to "solar". Its Load
 * hides Project.Load and casts to SolarProject.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class SolarProject : Project
	{
		public SolarProject() : base()
		{
			ObjectType = "project_solar";
			_type = "solar";
		}

		public static new SolarProject Load(int id)
		{
			return (SolarProject)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(SolarProject), id)).Result;
		}
	}
}
