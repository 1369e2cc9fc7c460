/*
 * Builds a read-only detail page for one time entry. The page's BindingContext is the entry held
 * by a TimeEntryDetail view model, so each value label is bound by property name and updates
 * through the entry's change notifications. A notes list below the fields takes its items and busy
 * state from the view model itself. Every time the page appears it asks the view model to load,
 * and load errors are shown as an alert on the main thread.
 */
using System;
using CylaNix.Modules.TimeClock.Views.TimeEntry;
using CylaNix.Network;
using Xamarin.Forms;

namespace CylaNix.Modules.TimeClock.Pages
{
	public class TimeEntry:ContentPage
	{
		/// <summary>
		/// Owns the entry shown on this page, the notes collection, the loading flag and the error
		/// event.
		/// </summary>
		ViewModels.TimeEntryDetail ViewModel;

		/// <summary>
		/// Value labels start empty and get their text only from the bindings set in the
		/// constructor; they are right-aligned against the left-expanding captions.
		/// </summary>
		Label dateLabel = new Label{ Text="", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End};
		Label timeInLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };
		Label inAddressLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };
		Label timeOutLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };
		Label outAddressLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };
		Label totalTimeLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };
		Label codeLabel = new Label { Text = "", TextColor = Color.FromHex(App.Settings.SecondaryColor), HorizontalOptions = LayoutOptions.End };

		public TimeEntry(Models.TimeEntry entry)
		{
			Title = "Time Entry";

			ViewModel = new ViewModels.TimeEntryDetail(entry);

			// The label bindings below resolve against this entry, so their paths must match the
			// model's property names exactly or the labels stay blank.
			BindingContext = ViewModel.Entry;

			timeInLabel.SetBinding(Label.TextProperty, "time_in");
			inAddressLabel.SetBinding(Label.TextProperty, "clock_in_address");
			timeOutLabel.SetBinding(Label.TextProperty, "time_out");
			outAddressLabel.SetBinding(Label.TextProperty, "clock_out_address");
			totalTimeLabel.SetBinding(Label.TextProperty, "total_time");
			// Bound to the derived start_date, which refreshes because the start setter raises a
			// notification for it.
			dateLabel.SetBinding(Label.TextProperty, "start_date");
			codeLabel.SetBinding(Label.TextProperty, "code");

			// BeginInvokeOnMainThread queues the alert onto the UI thread, so the alert is shown
			// there whichever thread raises the event.
			ViewModel.ErrorLoading += (object sender, HTTPErrorEventArgs e) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					DisplayAlert("Error: " + e.Code, e.Message, "Ok");
				});
			};

			// Height auto-fit lets each note row size to its content, since note lengths differ.
			var notesList = new Syncfusion.ListView.XForms.SfListView()
			{
				AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
				ItemsSource = ViewModel.Objects,
				ItemTemplate = new DataTemplate(typeof(ActivityCell)),
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
			};
			// The notes list takes ItemsSource from the view model, and its busy binding reads the
			// view model's "IsLoading", not the page's BindingContext (the entry).
			notesList.SetBinding(Syncfusion.ListView.XForms.SfListView.IsBusyProperty, new Binding("IsLoading", source: ViewModel));

			// Each field sits in its own nested stack. Horizontal rows push the caption left and
			// the value right, while the two address rows are vertical so a long address goes
			// below its caption.
			Content = new StackLayout
			{
				Margin = new Thickness(5),
				Orientation = StackOrientation.Vertical,
				Children = {
					new StackLayout{
						Children = {
							new StackLayout{
								Orientation = StackOrientation.Horizontal,
								Children = {new Label{Text = "Date", TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand}, dateLabel}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								Orientation = StackOrientation.Horizontal,
								Children = {
									new Label{Text = "Time In",TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},timeInLabel	
								}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								// Vertical, unlike the time rows, so the address label gets the
								// full width.
								Orientation = StackOrientation.Vertical,
								Children = {
									new Label{Text = "Address",TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},inAddressLabel
								}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								Orientation = StackOrientation.Horizontal,
								Children = {
									new Label{Text = "Time Out",TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},timeOutLabel
								}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								Orientation = StackOrientation.Vertical,
								Children = {
									new Label{Text = "Address", TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},outAddressLabel
								}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								Orientation = StackOrientation.Horizontal,
								Children = {
									new Label{Text = "Total Time", TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},totalTimeLabel
								}
							}
						}
					},
					new StackLayout{
						Children= {
							new StackLayout{
								Orientation = StackOrientation.Horizontal,
								Children = {
									new Label{Text = "Pay Code", TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},codeLabel
								}
							}
						}
					},
					new Label{Text = "Notes", TextColor = Color.FromHex(App.Settings.PrimaryColor), HorizontalOptions = LayoutOptions.StartAndExpand},
					notesList
				}
			};

			// Loading is tied to Appearing rather than done in the constructor, so the notes also
			// reload each time the user comes back to this page.
			Appearing += TimeEntry_Appearing;
		}

		void TimeEntry_Appearing (object sender, EventArgs e)
		{
			// Runs on every appearance, so any fetch the view model starts here repeats each time
			// the page is shown.
			ViewModel.Load();
		}
	}
}
