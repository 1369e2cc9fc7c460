/*
 * IT project creation page. Like the other variants, it reuses the base constructors and only sets
 * the view model type, here to the IT create view model.
 */
using CylaNix.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.IT
{
    public class Create : Pages.Create
    {
        public Create(string object_type) : base(object_type) { }
        public Create(string object_type, int client_id = 0) : base(object_type, client_id) { }

        protected override void SetupPage()
        {
            ViewModelType = typeof(ViewModels.IT.Create);
        }
    }
}
