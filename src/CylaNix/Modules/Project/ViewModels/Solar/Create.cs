/*
 * Ignores objectType and always passes "project_solar" to the base create model.
 */
using CylaNix.Modules.Project.ViewModels;

namespace CylaNix.Modules.Project.ViewModels.Solar
{
	class Create : ViewModels.Create
	{
		public Create(string objectType) : base("project_solar") { }
	}
}
