/*
 * Modal page that shows one booked appointment's start and end times, with Close and Cancel
 * Appointment buttons. Layout colors are copied once from a view model built from the module and
 * the appointment, while the two time labels bind to its SelectedStartDate and SelectedEndDate.
 * Cancelling asks for confirmation, awaits the view model's CancelAppointment and then pops the
 * page, which lets the opening page react when it disappears.
 */
using System;
using Abundance.Models;
using Xamarin.Forms;
using Abundance.Views;

namespace Abundance.Pages.Appointments
{
    public class ViewAppointment : ContentPage
    {
        ViewModels.ViewAppointment ViewModel;
        public ViewAppointment(Models.Appointment appointment, Models.Module module)
        {
            ViewModel = new ViewModels.ViewAppointment(module, appointment);
        

            // Colors and font sizes here are read once at construction rather than bound, so only
            // the two time values update through bindings.
            Label Start = new Label { Text = "Start: ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = ViewModel.TextColor };
            Start.Margin = new Thickness(10, 0);
            Label StartLabel = new Label() { Text = " ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = ViewModel.TextColor, HorizontalTextAlignment = TextAlignment.Center };
            StartLabel.Margin = new Thickness(10, 0);
            StartLabel.SetBinding(Label.TextProperty, new Binding("SelectedStartDate"));
            StartLabel.BindingContext = ViewModel;

            Label End = new Label { Text = "End: ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = ViewModel.TextColor };
            End.Margin = new Thickness(10,0);
            Label EndLabel = new Label() { Text = " ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = ViewModel.TextColor, HorizontalTextAlignment = TextAlignment.Center };
            EndLabel.Margin = new Thickness(10, 0);
            EndLabel.SetBinding(Label.TextProperty, new Binding("SelectedEndDate"));
            EndLabel.BindingContext = ViewModel;
            
            Button closeButton = new Button() { Text = "Close", BackgroundColor = ViewModel.BackgroundColor, TextColor = ViewModel.TextColor };
            closeButton.Margin = new Thickness(10,0);
            // Close only pops the modal; the Appointments page reloads on its Disappearing either
            // way.
            closeButton.Clicked += async (sender, e) =>
            {
               await this.Navigation.PopModalAsync();

            };

            Button cancelAppointment = new Button() { Text = "Cancel Appointment", BackgroundColor = ViewModel.BackgroundColor, TextColor = ViewModel.TextColor };
            cancelAppointment.Margin = new Thickness(10, 0);
            cancelAppointment.Clicked += async (sender, e) => {
                // Both buttons stay disabled from the tap until confirmation and cancellation
                // finish, so neither can be pressed again meanwhile.
                cancelAppointment.IsEnabled = false;
                closeButton.IsEnabled = false;
                bool cancelled = false;
                // DisplayAlert returns true for Yes; answering No re-enables the buttons and
                // leaves the page open.
                if (await DisplayAlert("Cancel", "Are you sure?", "Yes", "No"))
                {
                    await ViewModel.CancelAppointment();
                    cancelled = true;
                }
                
                cancelAppointment.IsEnabled = true;
                closeButton.IsEnabled = true;
                // The page pops only after a confirmed cancel, and only after the buttons are
                // re-enabled.
                if (cancelled)
                {
                    await this.Navigation.PopModalAsync();
                }
                
            };

            // On screen, from top to bottom: the logo header, the title, start, end, then Cancel
            // Appointment above Close.
            StackLayout appointmentLayout = new StackLayout() {
                BackgroundColor = ViewModel.BackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new LogoHeader(),
                    new Label()
                    {
                        Text = "Appointment",
                        TextColor = ViewModel.TextColor,
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,0)
                    },
                    Start,
                    StartLabel,
                    End,
                    EndLabel,
                    cancelAppointment,
                    closeButton
                }
            };
            
            
            this.Content = appointmentLayout;
        }
    }
}
