/*
 * Roofing project creation page. It has a single constructor with an optional client_id and
 * selects the Roofing create view model.
 */
using CylaNix.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.Roofing
{
    public class Create : Pages.Create
    {
        public Create(string object_type, int client_id = 0) : base(object_type, client_id) { }

        protected override void SetupPage()
        {
            ViewModelType = typeof(ViewModels.Roofing.Create);
        }
    }
}
