/*
 * Windows project creation page. It keeps both base constructors and only changes the view model
 * type, which it sets to the Windows create view model.
 */
using CylaNix.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.Windows
{
    public class Create : Pages.Create
    {
        public Create(string object_type) : base(object_type) { }
        public Create(string object_type, int client_id = 0) : base(object_type, client_id) { }

        protected override void SetupPage()
        {
            ViewModelType = typeof(ViewModels.Windows.Create);
        }
    }
}
