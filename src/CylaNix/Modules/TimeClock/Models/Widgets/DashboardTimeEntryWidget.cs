/*
 * Shows the signed-in user's time-clock state on the dashboard and offers clock in/out, lunch and
 * log-time buttons. The constructor sends button clicks to a single DashboardWidget view model,
 * binds button visibility and the note text to it, and subscribes to its events. Each event
 * handler rewrites the label fields and calls toggleButtons to set which of the three buttons is
 * enabled. A one-minute timer reloads the view model on the main thread. IsAppearing loads at once
 * and starts the timer, and IsDisappearing and logout stop it. Render places the same label,
 * picker, editor and button fields into a layout, so later handler updates show on screen.
 */
using CylaNix.Interfaces;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Network;
using CylaNix.Pages.Object;
using CylaNix.Views;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using CylaNix.Modules.TimeClock.ViewModels;
using CylaNix.Modules.TimeClock.Views;

namespace CylaNix.Modules.TimeClock.Models.Widgets
{
    internal class DashboardTimeEntryWidget : Widget
    {
        /// <summary>
        /// The labels are created once, with colors read from App.Settings at construction, and the
        /// event handlers write to these same instances.
        /// </summary>
        private Label statusLabel = new Label() { Text = "", HorizontalOptions = LayoutOptions.End, TextColor=Color.FromHex(App.Settings.SecondaryColor) };
        private Label timeInOutLabel = new Label() { Text = "", HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex(App.Settings.SecondaryColor) };
        /// <summary>
        /// The caption changes with the last event: "Time In", "Start", "Time Out", "Lunch Start"
        /// or "Lunch End".
        /// </summary>
        private Label timeInOutLabelTitle = new Label() { Text = "Time In", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor) };
        private Label totalTimeLabel = new Label() { Text = "", HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex(App.Settings.SecondaryColor) };
        /// <summary>
        /// The label keeps this text until the view model raises LocationUpdated. Tapping it,
        /// through locationTap, asks for a fresh location.
        /// </summary>
        private Label locationLabel = new Label() { Text = "Updating Location...", HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex(App.Settings.SecondaryColor) };
        private TapGestureRecognizer locationTap = new TapGestureRecognizer();
        /// <summary>
        /// The picker stays null unless Render creates it, so the clock-in and clock-out handlers
        /// test it before changing IsEnabled.
        /// </summary>
        private Picker jobCodePicker;

        private ButtonView buttons = new ButtonView();

        private Editor note = new Editor()
        {
            HeightRequest = 50,
            Placeholder = $"Enter note here...",
        };

        /// <summary>
        /// The interval is 60000 ms, which is one reload per minute while the timer runs.
        /// </summary>
        private System.Timers.Timer checkStatus = new System.Timers.Timer(60000);

        /// <summary>
        /// This is the single view model behind every binding, click and event handler in the
        /// widget.
        /// </summary>
        private DashboardWidget ViewModel = new DashboardWidget();

        public DashboardTimeEntryWidget()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread. Load is marshalled to
            // the main thread because the handlers it triggers change UI elements.
            checkStatus.Elapsed += (s, e) => Device.BeginInvokeOnMainThread(() => ViewModel.Load());

            // After logout the timer is stopped, so no periodic reloads run for a signed-out user.
            // A later login starts it again.
            App.Runtime.Auth.LogoutSuccessful += (object sender, EventArgs e) =>
            {
                checkStatus.Stop();
            };

            App.Runtime.Auth.LoginSuccessful += (object sender, EventArgs e) =>
            {
                checkStatus.Start();
            };

            locationTap.Tapped += (object sender, EventArgs e) =>
            {
                ViewModel.UpdateLocation();
            };
            locationLabel.GestureRecognizers.Add(locationTap);

            buttons.ClockInButton.Clicked += (object sender, EventArgs e) => ViewModel.DoClockInOutAction();
            buttons.LunchButton.Clicked += (object sender, EventArgs e) => ViewModel.DoLunchAction();
            // When no log entry is active, a search page for "time_entry" objects is opened first.
            // When one is active, the button reads "Stop" and the click goes straight to
            // DoLogToAction.
            buttons.LogTimeButton.Clicked += (object sender, EventArgs e) =>
            {
                if(ViewModel.LogEntry == null)
                {
                    Search page = new Search("time_entry", "", 0);
                    // Disappearing also fires when the user leaves without choosing anything. In
                    // that case SelectedObject is null and nothing is logged.
                    page.Disappearing += (s, earg) =>
                    {
                       if(page.SelectedObject != null)
                        {
                            ViewModel.LogToObject = page.SelectedObject;
                            ViewModel.DoLogToAction();
                        }
                    };
                    // The page is handed to the host through OnOpenPage, to be shown as a
                    // non-modal page.
                    OnOpenPage(this, new OpenPageArgs()
                    {
                        Page = page,
                        AsModal = false
                    });
                } else
                {
                    ViewModel.DoLogToAction();
                }
            };

            // Visibility is bound one-way to the view model flags, while IsEnabled is set
            // separately by toggleButtons. A button can be pressed only when both allow it.
            buttons.ClockInButton.BindingContext = ViewModel;
            buttons.ClockInButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ClockInEnabled", BindingMode.OneWay));

            buttons.LogTimeButton.BindingContext = ViewModel;
            buttons.LogTimeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("LogToEnabled", BindingMode.OneWay));

            buttons.LunchButton.BindingContext = ViewModel;
            buttons.LunchButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("LunchEnabled", BindingMode.OneWay));

            // The context is set before the binding is created, so the binding resolves Note
            // against this view model.
            note.BindingContext = ViewModel;
            // The binding is TwoWay, so text typed here is written back to the view model's Note.
            note.SetBinding(Editor.TextProperty, new Binding("Note", BindingMode.TwoWay));

            // Each Begin*Action event disables all three buttons while the request runs. The
            // matching result event then re-enables the buttons that suit the new state.
            ViewModel.BeginClockInOutAction += DashboardWidget_BeginClockInOutAction;
            ViewModel.ClockedIn += DashboardWidget_ClockedIn;
            ViewModel.ClockedOut += DashboardWidget_ClockedOut;
            ViewModel.BeginLunchAction += DashboardWidget_BeginLunchAction;
            ViewModel.BeginLunch += DashboardWidget_BeginLunch;
            ViewModel.FinishLunch += DashboardWidget_FinishLunch;
            ViewModel.BeginLogToAction += DashboardWidget_BeginLogToAction;
            ViewModel.BeginLogTime += DashboardWidget_BeginLogTime;
            ViewModel.FinishLogTime += DashboardWidget_FinishLogTime;
            ViewModel.LocationUpdating += DashboardWidget_LocationUpdating;
            ViewModel.LocationUpdated += DashboardWidget_LocationUpdated;
            ViewModel.ErrorLoading += ViewModel_ErrorLoading;

            // CheckPermissions is async void, so the constructor returns before the permission
            // check finishes. Its errors are caught inside the method.
            CheckPermissions();
        }

        /// <summary>
        /// Reads the location permission and requests it when it is not granted, showing a
        /// rationale alert first if the platform asks for one. If the result dictionary lacks the
        /// Location key, status keeps its earlier value. A status that is still not granted shows
        /// an alert but does not block the widget.
        /// </summary>
        private async void CheckPermissions()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        DisplayAlert("Location", "Need location access", "Ok");
                    }

                    // The result is a dictionary keyed by permission, so the status for Location
                    // has to be looked up by key.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });

                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Location))
                        status = results[Permission.Location];
                }

                if (status != PermissionStatus.Granted)
                {
                    DisplayAlert("Location Denied", "Can not continue, try again.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any failure during the check or the request is shown to the user as an alert
                // with the exception message.
                DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// HTTP errors raised by the view model are shown as an alert with their message.
        /// </summary>
        private void ViewModel_ErrorLoading(object sender, HTTPErrorEventArgs e)
        {
            DisplayAlert("Error", e.Message, "Ok");
        }

        /// <summary>
        /// The data loads at once instead of waiting up to a minute for the first tick. The Enabled
        /// check avoids restarting a timer that is already running.
        /// </summary>
        public override void IsAppearing()
        {
            ViewModel.Load();
            if (!checkStatus.Enabled)
                checkStatus.Start();
        }

        /// <summary>
        /// The timer stops while the widget is hidden, so no reloads run for a widget that is off
        /// screen.
        /// </summary>
        public override void IsDisappearing()
        {
            if (checkStatus.Enabled)
                checkStatus.Stop();
        }

        /// <summary>
        /// Neither options nor Object is read. The vertical layout holds rows for status, time,
        /// total time, the optional job code, location, notes and the buttons, in that order.
        /// </summary>
        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            StackLayout layout = new StackLayout()
            {
                Margin = 5,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new StackLayout {
                        Children = {
                            new StackLayout {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label { Text = "Status", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor)},
                                    statusLabel
                                }
                            }
                        }
                    },
                    new StackLayout {
                        Children = {
                            new StackLayout {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    timeInOutLabelTitle,
                                    timeInOutLabel
                                }
                            }
                        }
                    },
                    new StackLayout {
                        Children = {
                            new StackLayout {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label { Text = "Total Time", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor)},
                                    totalTimeLabel
                                }
                            }
                        }
                    }
                }
            };

            // check job codes
            if (App.Gate.Allows("select-job-code") && App.Runtime.CurrentUser.job_codes.Count > 0)
            {
                // The picker lists the current user's job codes and shows each one's title
                // property.
                jobCodePicker = new Picker
                {
                    Title = "Select Job Code",
                    ItemsSource = App.Runtime.CurrentUser.job_codes,
                    ItemDisplayBinding = new Binding("title")
                };
                // The selected code's id is passed to the view model. When nothing is selected,
                // SelectedItem is null and JobCodeId becomes 0.
                jobCodePicker.SelectedIndexChanged += (s, e) => ViewModel.JobCodeId = ((JobCode)jobCodePicker.SelectedItem)?.id ?? 0;

                if (App.Runtime.CurrentUser.job_codes.Count > 0)
                {
                    // The job code whose pivot.is_default equals 1 is preselected. With none
                    // flagged, nothing is selected and the server picks the code.
                    jobCodePicker.SelectedItem = App.Runtime.CurrentUser.job_codes.FirstOrDefault(x => x.pivot.is_default == 1);
                }

                // The job code row is inserted after the total time row and before the location
                // row.
                layout.Children.Add(new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label { Text = "Job Code", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor)},
                                jobCodePicker
                            }
                        }
                    }
                });
            }

            // location
            layout.Children.Add(new StackLayout()
            {
                Children =
                {
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new Label { Text = "Location", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor)},
                            locationLabel
                        }
                    }
                }
            });

            // note
            layout.Children.Add(new StackLayout()
            {
                Children =
                {
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new Label { Text = "Notes", HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex(App.Settings.PrimaryColor)},
                            note
                        }
                    }
                }
            });

            // buttons
            layout.Children.Add(new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        // The buttons are centred horizontally in their row.
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            buttons
                        }
                    }
                }
            });

            // The finished layout is wrapped in a WidgetContentView for the dashboard.
            return new WidgetContentView(layout);
        }

        /// <summary>
        /// Raised when a new location lookup starts. The label returns to its placeholder text.
        /// </summary>
        private void DashboardWidget_LocationUpdating(object sender, EventArgs e)
        {
            locationLabel.Text = "Updating Location...";
        }

        private void DashboardWidget_LocationUpdated(object sender, EventArgs e)
        {
            // Shows the address the view model resolved.
            locationLabel.Text = ViewModel.CurrentAddress;
        }

        private void DashboardWidget_BeginLogToAction(object sender, EventArgs e)
        {
            // All three buttons are disabled while the log-to request runs.
            toggleButtons(false, false, false);
        }

        /// <summary>
        /// When an entry exists, shows what time is being logged to, its start and total, and
        /// renames the log button "Stop". Only the log button stays enabled, so clock-in and lunch
        /// cannot be used during logging. A null entry leaves only clock-in enabled.
        /// </summary>
        private void DashboardWidget_BeginLogTime(object sender, TimeEntryEventArgs e)
        {
            if (e.TimeEntry != null)
            {
                statusLabel.Text = $"Logging time to {e.TimeEntry.ref_title}";
                timeInOutLabelTitle.Text = "Start";
                timeInOutLabel.Text = e.TimeEntry.time_in;
                totalTimeLabel.Text = e.TimeEntry.total_time;
                buttons.LogTimeButton.Text = "Stop";
                toggleButtons(false, false, true);
            }
            else
            {
                toggleButtons(true, false, false);
            }
        }

        /// <summary>
        /// The log button text is reset and all three buttons are enabled. The visibility bindings
        /// still decide which of them are shown.
        /// </summary>
        private void DashboardWidget_FinishLogTime(object sender, TimeEntryEventArgs e)
        {
            buttons.LogTimeButton.Text = "Log Time";
            toggleButtons(true, true, true);
        }

        private void DashboardWidget_BeginClockInOutAction(object sender, EventArgs e)
        {
            // All three buttons are disabled until ClockedIn or ClockedOut reports the result.
            toggleButtons(false, false, false);
        }

        /// <summary>
        /// When an entry exists, shows the clock-in time and total, and relabels the button "Clock
        /// Out". It also disables the job code picker so the code cannot change mid-shift. A null
        /// entry enables only the clock-in button.
        /// </summary>
        private void DashboardWidget_ClockedIn(object sender, TimeEntryEventArgs e)
        {
            if (e.TimeEntry != null)
            {
                statusLabel.Text = "Clocked In";
                timeInOutLabelTitle.Text = "Time In";
                timeInOutLabel.Text = e.TimeEntry.time_in;
                totalTimeLabel.Text = e.TimeEntry.total_time;
                buttons.ClockInButton.Text = "Clock Out";
                if (jobCodePicker != null) jobCodePicker.IsEnabled = false;
                toggleButtons(true, true, true);
            } else
            {
                toggleButtons(true, false, false);
            }
        }

        /// <summary>
        /// The status, caption and button text are always reset. The out time, the total and
        /// re-enabling the picker depend on an entry being present. Afterwards only clock-in is
        /// enabled.
        /// </summary>
        private void DashboardWidget_ClockedOut(object sender, TimeEntryEventArgs e)
        {
            statusLabel.Text = "Clocked Out";
            timeInOutLabelTitle.Text = "Time Out";
            buttons.ClockInButton.Text = "Clock In";
            if (e.TimeEntry != null)
            {
                timeInOutLabel.Text = e.TimeEntry.time_out;
                totalTimeLabel.Text = e.TimeEntry.total_time;
                if (jobCodePicker != null) jobCodePicker.IsEnabled = true;
            }
            toggleButtons(true, false, false);
        }

        private void DashboardWidget_BeginLunchAction(object sender, EventArgs e)
        {
            // All three buttons are disabled while the lunch request runs.
            toggleButtons(false, false, false);
        }

        /// <summary>
        /// When an entry exists, only the lunch button (now "End Lunch") is enabled, so the user
        /// can end lunch but cannot clock out or log time during it. A null entry enables only
        /// clock-in.
        /// </summary>
        private void DashboardWidget_BeginLunch(object sender, TimeEntryEventArgs e)
        {
            if (e.TimeEntry != null)
            {
                statusLabel.Text = "At Lunch";
                timeInOutLabelTitle.Text = "Lunch Start";
                timeInOutLabel.Text = e.TimeEntry.time_in;
                totalTimeLabel.Text = e.TimeEntry.total_time;
                buttons.LunchButton.Text = "End Lunch";
                toggleButtons(false, true, false);
            } else
            {
                toggleButtons(true, false, false);
            }
        }

        /// <summary>
        /// Sets the status text to "Clocked Out" and resets the lunch button label. The lunch end
        /// time and total are shown only when an entry is present. All three buttons are then
        /// enabled.
        /// </summary>
        private void DashboardWidget_FinishLunch(object sender, TimeEntryEventArgs e)
        {
            statusLabel.Text = "Clocked Out";
            buttons.LunchButton.Text = "Start Lunch";
            if (e.TimeEntry != null)
            {
                timeInOutLabelTitle.Text = "Lunch End";
                timeInOutLabel.Text = e.TimeEntry.time_out;
                totalTimeLabel.Text = e.TimeEntry.total_time;
            }
            toggleButtons(true, true, true);
        }

        /// <summary>
        /// The arguments follow the order clock-in, lunch, log-time. For example, (false, true,
        /// false) during lunch enables only the lunch button.
        /// </summary>
        private void toggleButtons(bool enableClockIn, bool enableLunch, bool enableLogTo)
        {
            buttons.ClockInButton.IsEnabled = enableClockIn;
            buttons.LunchButton.IsEnabled = enableLunch;
            buttons.LogTimeButton.IsEnabled = enableLogTo;
        }
    }
}
