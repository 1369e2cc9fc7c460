/*
 * A list cell that shows the start date of the time entry bound to it.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Views.TimeCard
{
	public class DateCell : ViewCell
	{

		Label date = new Label();

		public DateCell()
		{

			View = date;

		}

        protected override void OnBindingContextChanged()
        {

            base.OnBindingContextChanged();

			// Show the start date of the time entry
			if (this.BindingContext is Models.TimeEntry entry)
			{
				// "d" is the current culture's short date pattern. If the context is not a
				// TimeEntry, the label keeps its previous text.
				date.Text = entry.start.ToString("d");
			}
                         
        }

    }
}
