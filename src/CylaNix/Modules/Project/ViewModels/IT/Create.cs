/*
 * Ignores objectType and always passes "project_it" to the base create model.
 */
using CylaNix.Modules.Project.ViewModels;

namespace CylaNix.Modules.Project.ViewModels.IT
{
	class Create : ViewModels.Create
	{
		public Create(string objectType) : base("project_it") { }
	}
}
