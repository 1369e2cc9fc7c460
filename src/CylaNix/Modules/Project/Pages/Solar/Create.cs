/*
 * Solar project creation page. It takes an object type and an optional client_id, and SetupPage
 * selects the Solar create view model for the base page.
 */
using CylaNix.Models;
using CylaNix.Modules.Project.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.Solar
{
    public class Create : Pages.Create
    {
        public Create(string object_type, int client_id = 0) : base(object_type, client_id) { }

        protected override void SetupPage()
        {
            ViewModelType = typeof(ViewModels.Solar.Create);
        }
    }
}
