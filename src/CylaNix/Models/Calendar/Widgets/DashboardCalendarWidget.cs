using CylaNix.Models.InterfaceBuilder.Widgets;

namespace CylaNix.Models.Calendar.Widgets
{
    /// <summary>
    /// Dashboard widget "dashboard-calendar". No calendar feed reaches the app yet, so it shows
    /// the default widget content.
    /// </summary>
    public class DashboardCalendarWidget : Widget
    {
    }
}
