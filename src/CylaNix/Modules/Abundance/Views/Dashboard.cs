/*
 * Shows a single centred welcome label as the dashboard's content, with no bindings or state.
 */
using Xamarin.Forms;
using Syncfusion.SfSchedule.XForms;

namespace CylaNix.Modules.Abundance.Views
{
    public class Dashboard : ContentView
    {
        public Dashboard()
        {
            // The stack holds only the label; other dashboard widgets would go into its Children.
            var mainLayout = new StackLayout()
            {
                Children =
                {
                    new Label
                    {
                        Text="Welcome to Abundance",
                        HorizontalTextAlignment=TextAlignment.Center,
                        HorizontalOptions=LayoutOptions.CenterAndExpand,
                        Margin=new Thickness(5),
                    }
                }
            };

            Content = mainLayout;
        }
    }
}
