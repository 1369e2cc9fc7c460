/*
 * Shows a week-view schedule of appointment blocks for one module, limited to the next 90 days,
 * and lets a registered user book free blocks or open booked ones. Page and schedule colors, the
 * font and the busy state are bound by name to the view model, which also holds the selected block
 * and the visible date range. The schedule drives loading: each change of the visible dates, and
 * each closing of a booking or detail page, calls FetchAppointments, which awaits the view model's
 * Load while animating a progress bar. Unregistered users first see a login/register view, and the
 * schedule is installed only after login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Abundance.Models;
using Syncfusion.SfSchedule.XForms;
using Abundance.ViewModels;
using Syncfusion.XForms.PopupLayout;
using Abundance.Views;

namespace Abundance.Pages.Appointments
{
    public class Appointments : ContentPage
    {

        /// <summary>
        /// Reads its items from the view model's AppointmentBlockList, which is assigned once in
        /// the constructor.
        /// </summary>
        private SfSchedule schedule;
        private Syncfusion.XForms.ProgressBar.SfLinearProgressBar loadingIndicator;
        private Module Module;
        private ViewModels.Appointments ViewModel;
        private SfPopupLayout popupLayout;

        /// <summary>
        /// Bound as the popup's Confirm action; opens the booking page for the selected block.
        /// </summary>
        public System.Windows.Input.ICommand DoReserveAppointment { get; protected set; }
        public System.Windows.Input.ICommand DoCancelAppointment { get; protected set; }

        /// <summary>
        /// Order matters: the view model is created and set as BindingContext before any binding is
        /// made, and both commands exist before the popup takes them as its Accept and Decline
        /// commands.
        /// </summary>
        public Appointments(Module module)
        {
            this.Module = module;
            this.Title = Module.name;

            this.ViewModel = new ViewModels.Appointments(Module);
            this.BindingContext = ViewModel;

            // Page.IsBusy follows the view model's IsLoading, so the page reports busy while
            // loading.
            this.SetBinding(Page.IsBusyProperty, new Binding("IsLoading"));
            
            this.SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));
            

            this.DoReserveAppointment = new Command(async () => {
                var view = new NewAppointment(ViewModel.SelectedAppointment, Module);
                // Reloads when the booking page disappears, so changes made there appear once the
                // user returns.
                view.Disappearing += (s, e) =>
                {
                    this.FetchAppointments();
                };
                await Navigation.PushModalAsync(view);
            });

            // Declining only closes the popup; SelectedAppointment keeps the tapped block until
            // the next tap.
            this.DoCancelAppointment = new Command(() => {
                popupLayout.IsOpen = false;
            });

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(Module.color);
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(Module.textColor);
            


            // StaysOpen stops taps outside the popup from dismissing it, which leaves its two
            // buttons as the way out; it has no animation and no close button.
            popupLayout = new SfPopupLayout() { StaysOpen = true };
            popupLayout.PopupView.AnimationMode = AnimationMode.None;
            popupLayout.PopupView.AppearanceMode = AppearanceMode.TwoButton;
            popupLayout.PopupView.ShowCloseButton = false;
            popupLayout.PopupView.DeclineButtonText = "Cancel";
            popupLayout.PopupView.DeclineCommand = this.DoCancelAppointment;
            popupLayout.PopupView.AcceptButtonText = "Confirm";
            popupLayout.PopupView.AcceptCommand = this.DoReserveAppointment;
            

            popupLayout.PopupView.HeaderTemplate = new DataTemplate(() =>
            {
                var header = new Label()
                {
                    Text = "Confirm Appointment",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                return header;
            });

            // Each time label gets the view model as its own BindingContext, so SelectedStartDate
            // and SelectedEndDate resolve against it whatever the popup passes to the template.
            popupLayout.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                Label start = new Label { Text = "Start: "};
                start.Margin = new Thickness(5,10,5,0);
                Label startTime = new Label() { Text = " " };
                startTime.Margin = new Thickness(5, 0, 5, 0);
                startTime.SetBinding(Label.TextProperty, new Binding("SelectedStartDate"));
                startTime.BindingContext = ViewModel;
                startTime.HorizontalTextAlignment = TextAlignment.Center;

                Label end = new Label { Text = "End: " };
                end.Margin = new Thickness(5,10,5,0);
                Label endTime = new Label() { Text = " " };
                endTime.Margin = new Thickness(5, 0, 5, 0);
                endTime.SetBinding(Label.TextProperty, new Binding("SelectedEndDate"));
                endTime.BindingContext = ViewModel;
                endTime.HorizontalTextAlignment = TextAlignment.Center;
                StackLayout stack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Children =  {start, startTime, end, endTime},
                    BackgroundColor = Color.White
                };
                return stack;
            });
            schedule = new SfSchedule();
            schedule.DataSource = ViewModel.AppointmentBlockList;
            // The viewable range runs from the moment the page is built to 90 days later, e.g. a
            // page built at 09:00 can be viewed up to 09:00 ninety days on.
            schedule.MinDisplayDate = DateTime.Now;
            schedule.MaxDisplayDate = DateTime.Now.Add(TimeSpan.FromDays(90));
            schedule.VerticalOptions = LayoutOptions.FillAndExpand;

            schedule.ScheduleView = ScheduleView.WeekView;
            // The style and settings objects are created here so that the color bindings below
            // have instances to attach to.
            schedule.HeaderStyle = new HeaderStyle();
            schedule.ViewHeaderStyle = new ViewHeaderStyle();
            schedule.WeekViewSettings = new WeekViewSettings()
            {
                WeekLabelSettings = new WeekLabelSettings()
            };
            schedule.AppointmentStyle = new AppointmentStyle();
            schedule.AppointmentViewLayout = ViewLayoutOptions.Stacked;

            schedule.SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));
            schedule.HeaderStyle.SetBinding(HeaderStyle.BackgroundColorProperty, new Binding("BackgroundColor"));
            schedule.HeaderStyle.SetBinding(HeaderStyle.TextColorProperty, new Binding("TextColor"));
            schedule.ViewHeaderStyle.SetBinding(ViewHeaderStyle.BackgroundColorProperty, new Binding("BackgroundColor"));
            schedule.ViewHeaderStyle.SetBinding(ViewHeaderStyle.DayTextColorProperty, new Binding("TextColor"));
            schedule.ViewHeaderStyle.SetBinding(ViewHeaderStyle.DateTextColorProperty, new Binding("TextColor"));
            schedule.ViewHeaderStyle.SetBinding(ViewHeaderStyle.CurrentDateTextColorProperty, new Binding("TextColor"));
            schedule.ViewHeaderStyle.SetBinding(ViewHeaderStyle.CurrentDayTextColorProperty, new Binding("TextColor"));
            schedule.WeekViewSettings.SetBinding(WeekViewSettings.TimeSlotColorProperty, new Binding("BackgroundColor"));
            schedule.WeekViewSettings.SetBinding(WeekViewSettings.NonWorkingHoursTimeSlotColorProperty, new Binding("BackgroundColor"));
            schedule.WeekViewSettings.WeekLabelSettings.SetBinding(WeekLabelSettings.TimeLabelColorProperty, new Binding("TextColor"));
            schedule.AppointmentStyle.SetBinding(AppointmentStyle.TextColorProperty, new Binding("TextColor"));
            // Appointment text uses the font family named by the view model's FAFont.
            schedule.AppointmentStyle.SetBinding(AppointmentStyle.FontFamilyProperty, new Binding("FAFont"));

            // Data loads only through these handlers; the constructor itself never calls
            // FetchAppointments.
            schedule.VisibleDatesChangedEvent += this.Schedule_VisibleDatesChangedEvent;
            schedule.CellTapped += this.Schedule_CellTapped;

            

            // Progress runs from 0 to 100 and is animated by FetchAppointments; the filled part
            // takes the text color and the track takes the background color.
            loadingIndicator = new Syncfusion.XForms.ProgressBar.SfLinearProgressBar();
            loadingIndicator.Minimum = 0;
            loadingIndicator.Maximum = 100;
            loadingIndicator.Progress = 0;
            loadingIndicator.SetBinding(Syncfusion.XForms.ProgressBar.ProgressBarBase.TrackColorProperty, new Binding("BackgroundColor"));
            loadingIndicator.SetBinding(Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressColorProperty, new Binding("TextColor"));
            
            // Registration decides the first content: the schedule page directly, or a
            // login/register view that swaps in the schedule once UserLoggedIn fires.
            if (Abundance.AppConfig.IsUserRegistered())
            {
                this.setContent();
            }
            else
            {
                Views.LoginOrRegister view = new Views.LoginOrRegister(false, false, "Login or Register to book appointments!");
                view.UserLoggedIn += Signup_UserLoggedIn;
                this.Content = view;
            }
        }

        /// <summary>
        /// Puts the instruction label, the schedule and the progress bar in a padded stack inside
        /// the popup layout, then makes the popup layout the page content so the popup can appear
        /// over them.
        /// </summary>
        private void setContent()
        {
            var page = this.popupLayout;
            page.Content = new StackLayout()
            {
                Padding = new Thickness(15, 10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        new Label()
                        {
                            // TextColor is copied once here rather than bound, so later view model
                            // color changes do not reach this label.
                            Text = "Select the nearest open appointment time.",
                            TextColor = this.ViewModel.TextColor
                        },
                        schedule,
                        loadingIndicator
                    }
            };
            this.Content = page;
        }

        /// <summary>
        /// Swaps the login view for the schedule; loading still waits for the schedule's
        /// visible-dates event.
        /// </summary>
        private void Signup_UserLoggedIn(object sender, EventArgs e)
        {
            this.setContent();
        }

        /// <summary>
        /// Taps on empty cells carry no appointment and are ignored. Every appointment in the data
        /// source must be an AbundanceCalendarAppointment, because the result of the as-cast is
        /// used without a null check.
        /// </summary>
        private async void Schedule_CellTapped(object sender, CellTappedEventArgs e)
        {         
            if (e.Appointment != null)
            {
                if (!(e.Appointment as ViewModels.AbundanceCalendarAppointment).IsBooked)
                {
                    // Stored before the popup opens, because Confirm passes SelectedAppointment to
                    // the booking page.
                    ViewModel.SelectedAppointment = (ScheduleAppointment)e.Appointment;

                    popupLayout.Show();
                }else
                {
                    // Booked blocks open their stored model in a detail page; closing it reloads
                    // the schedule, e.g. after the user cancels there.
                    ViewAppointment view = new ViewAppointment((e.Appointment as ViewModels.AbundanceCalendarAppointment).AppointmentModel, this.Module);
                    view.Disappearing += (s, ev) =>
                    {
                        this.FetchAppointments();
                    };
                    await Navigation.PushModalAsync(view);
                }
                
            }
        }

        

        /// <summary>
        /// Copies the first and last visible dates into the view model as the load range, then
        /// reloads; e.g. a seven-day week view gives its first and seventh day. An empty
        /// visibleDates would make First throw.
        /// </summary>
        private void Schedule_VisibleDatesChangedEvent(object sender, VisibleDatesChangedEventArgs e)
        {
            this.ViewModel.StartDate = e.visibleDates.First();
            this.ViewModel.EndDate = e.visibleDates.Last();
            this.FetchAppointments();
        }

        /// <summary>
        /// Animates the bar to 75 over 2000 ms while Load runs, then to 100 over 500 ms once Load
        /// finishes, holds for one second and resets to 0 at once. Calls are not serialized, so a
        /// fetch started during another resets the bar to 0.
        /// </summary>
        private async void FetchAppointments()
        {
            this.loadingIndicator.SetProgress(0, 0, Xamarin.Forms.Easing.Linear);
            this.loadingIndicator.SetProgress(75, 2000, Xamarin.Forms.Easing.SinIn);
            await this.ViewModel.Load();
            this.loadingIndicator.SetProgress(100, 500, Xamarin.Forms.Easing.SinIn);
            await Task.Delay(1000);
            this.loadingIndicator.SetProgress(0, 0, Xamarin.Forms.Easing.Linear);
        }


    }
}
