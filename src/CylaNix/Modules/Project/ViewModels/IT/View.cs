/*
 * Sets the inherited ModelType to ITProject and ObjectType to "project_it" on construction.
 */
using CylaNix.Modules.Project.Models;
using CylaNix.ViewModels.Object;
using System;

namespace CylaNix.Modules.Project.ViewModels.IT
{
	public class View : CylaNix.ViewModels.Object.View
	{
		public View() : base()
		{
			this.ModelType = typeof(ITProject);
			this.ObjectType = "project_it";
		}
	}
}
