/*
 * Ignores objectType and always passes "project_windows" to the base create model.
 */
using CylaNix.Modules.Project.ViewModels;

namespace CylaNix.Modules.Project.ViewModels.Windows
{
	class Create : ViewModels.Create
	{
		public Create(string objectType) : base("project_windows") { }
	}
}
