/*
 * Dashboard page on LayoutView whose SetupPage override picks the Dashboard view model type and
 * the view-dashboard acl.
 */
using Xamarin.Forms;
using CylaNix.Pages.Object;
using CylaNix.ViewModels;
using CylaNix.Models.Objects;

namespace CylaNix.Pages
{
    public class Dashboard : LayoutView
    {
        //Constructor
        public Dashboard(Model obj) : this("dashboard", 1)
        {

        }

        public Dashboard(string object_type, int object_id) : base(object_type, object_id) { }

        protected override void SetupPage()
        {
            // Qualified with ViewModels because inside this class the bare name Dashboard means
            // the page itself.
            ViewModelType = typeof(ViewModels.Dashboard);
            //Set default acl
            acl = "view-dashboard";
        }

    }
}
