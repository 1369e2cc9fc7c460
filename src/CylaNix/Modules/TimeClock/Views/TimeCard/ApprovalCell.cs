/*
 * Picks a tick or a cross label for each time entry in a list according to its approval value.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Views.TimeCard
{
    public class ApprovalCell : DataTemplateSelector
    {

        /// <summary>
        /// Each of the two templates is built once per selector and returned for every item.
        /// </summary>
        DataTemplate approved = new DataTemplate(() => new Label { Text = "✓" });
        DataTemplate notApproved = new DataTemplate(() => new Label { Text = "✕" });

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {

            // The item must be a TimeEntry. Only a value of exactly 1 counts as approved, so 0, 2
            // or any other value shows the cross.
            if((item as Models.TimeEntry).approved == 1)
            {
                return approved;
            }
            else
            {
                return notApproved;
            }
        }
    }
}
