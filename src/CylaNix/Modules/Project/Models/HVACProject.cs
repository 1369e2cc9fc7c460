/*
 * HVAC project: sets ObjectType to "project_hvac" and the inherited _type to "hvac". Its Load
 * hides Project.Load and casts to HVACProject.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class HVACProject : Project
	{
		public HVACProject() : base()
		{
			ObjectType = "project_hvac";
			_type = "hvac";
		}

		public static new HVACProject Load(int id)
		{
			return (HVACProject)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(HVACProject), id)).Result;
		}
	}
}
