/*
 * Roofing project: sets ObjectType to "project_roofing" and the inherited _type to "roofing". Its
 * Load hides Project.Load with a typed cast.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class RoofingProject : Project
	{
		public RoofingProject() : base()
		{
			ObjectType = "project_roofing";
			_type = "roofing";
		}

		public static new RoofingProject Load(int id)
		{
			return (RoofingProject)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(RoofingProject), id)).Result;
		}
	}
}
