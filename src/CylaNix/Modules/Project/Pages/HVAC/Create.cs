/*
 * HVAC project creation page. It reuses the base page's constructors, and its SetupPage sets the
 * view model type to the HVAC create view model.
 */
using CylaNix.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.HVAC
{
    public class Create : Pages.Create
    {
        public Create(string object_type) : base(object_type) { }
        /// <summary>
        /// A call with one argument binds to the one-parameter constructor, because C# prefers an
        /// overload that needs no default values.
        /// </summary>
        public Create(string object_type, int client_id = 0) : base(object_type, client_id) { }

        protected override void SetupPage()
        {
            ViewModelType = typeof(ViewModels.HVAC.Create);
        }
    }
}
