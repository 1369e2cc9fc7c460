/*
 * IT project: sets ObjectType to "project_it" and the inherited _type to "it". Its Load hides
 * Project.Load and casts to ITProject.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Project.Models
{
	public class ITProject : Project
	{
		public ITProject() : base()
		{
			ObjectType = "project_it";
			_type = "it";
		}

		public static new ITProject Load(int id)
		{
			return (ITProject)System.Threading.Tasks.Task.Run(async () => await Model.Load(typeof(ITProject), id)).Result;
		}
	}
}
