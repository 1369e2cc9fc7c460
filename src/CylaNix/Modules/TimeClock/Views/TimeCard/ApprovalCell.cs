using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Views.TimeCard
{
    public class ApprovalCell : DataTemplateSelector
    {

        Label approval = new Label();

        /// <summary>
        /// Marks approved entries with a check and all others with a cross.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {

            // Only the value 1 counts as approved.
            if((item as Models.TimeEntry).approved == 1)
            {
                approval.Text = "✓";
            }
            else
            {
                approval.Text = "✕";
            }


            return new DataTemplate(() => { return approval; });
        }
    }
}
