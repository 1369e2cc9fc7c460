/*
 * Builds a centred horizontal row of three time-clock buttons, laid out left to right as lunch,
 * log time and clock in.
 */
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Views
{
    public class ButtonView : ContentView
    {
        public ButtonView()
        {
            ClockInButton = new Button
            {
                Text = "Clock In",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            LunchButton = new Button
            {
                Text = "Start Lunch",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            LogTimeButton = new Button
            {
                Text = "Log Time",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };

            StackLayout sl = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    LunchButton,
                    LogTimeButton,
                    ClockInButton
                }
            };

            Content = sl;

        }

        /// <summary>
        /// The setters are private, so only the constructor assigns the buttons. Outside code can
        /// read them, for example to attach Clicked handlers.
        /// </summary>
        public Button ClockInButton { get; private set; }
        public Button LunchButton { get; private set; }
        public Button LogTimeButton { get; private set; }
    }
}
