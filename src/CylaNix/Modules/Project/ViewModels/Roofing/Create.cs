/*
 * Ignores objectType and always passes "project_roofing" to the base create model.
 */
using CylaNix.Modules.Project.ViewModels;

namespace CylaNix.Modules.Project.ViewModels.Roofing
{
	class Create : ViewModels.Create
	{
		public Create(string objectType) : base("project_roofing") { }
	}
}
