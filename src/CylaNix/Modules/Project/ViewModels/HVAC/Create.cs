/*
 * Ignores objectType and always passes "project_hvac" to the base create model.
 */
using CylaNix.Modules.Project.ViewModels;

namespace CylaNix.Modules.Project.ViewModels.HVAC
{
	class Create : ViewModels.Create
	{
		public Create(string objectType) : base("project_hvac") { }
	}
}
