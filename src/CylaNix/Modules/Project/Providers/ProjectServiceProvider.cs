using CylaNix.App;
using CylaNix.Models;

namespace CylaNix.Modules.Project.Providers
{
	/// <summary>
	/// Project module setup: adds the Projects menu entry, which opens the list of project types.
	/// </summary>
	class ProjectServiceProvider : CylaNix.Interfaces.IServiceProvider
	{
		public void Boot()
		{
			Runtime.Navigation.AddToMain(new NavigationItem()
			{
				Label = "Projects",
				Icon = FontAwesome.Building,
				Capability = "view-projects",
				Target = new CylaNix.Modules.Project.Pages.ProjectList()
			});
		}

		public void Register()
		{
		}
	}
}
