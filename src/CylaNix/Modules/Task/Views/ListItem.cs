/*
 * Builds the row for one task in a list. The constructor places the title and status above the
 * parent title and a boxed due date, with an arrow at the end, and binds text by property name.
 * OnBindingContextChanged then colours the due box once per new task, using its due_today,
 * due_this_week, overdue and completed flags.
 */
using System;
using CylaNix.Views.Object;
using Xamarin.Forms;
using CylaNix.Modules.Task.Models;
using CylaNix.App;

namespace CylaNix.Modules.Task.Views
{
	class ListItem : CylaNix.Views.Object.ListItem
	{
		/// <summary>
		/// AttachedTo shows the bound parent_title. due_date sits inside due_frame, so the frame's
		/// colour marks the due state.
		/// </summary>
		Label AttachedTo;
		Label due_date;
		Frame due_frame;

		public ListItem() : base()
		{
			AttachedTo = new Label() {
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Runtime.Branding.SecondaryColor
			};
			due_date = new Label() {
				TextColor = Color.White,
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
			};
			due_frame = new Frame() {
				Margin = 0,
				Padding = new Thickness(1.75),
				BackgroundColor = Color.FromHex("#6c757d"),
				HasShadow = false,
				HorizontalOptions = LayoutOptions.Start
			};
			// current_status, Title and arrow come from the base row. The status label gets side
			// margins inside its tinted frame.
			current_status.Margin = new Thickness(10, 0);

			// Title_Primary stacks the title above the status frame in one vertical column.
			var Title_Primary = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
			Title_Primary.Children.Add(new StackLayout() {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { Title,
					new Frame() {
						BackgroundColor = Color.LightSteelBlue,
						HorizontalOptions = LayoutOptions.End,
						HasShadow = false,
                        Margin = 0,
						Padding = new Thickness(1.25),
						Content = current_status
                    }
                }
			});
			
			// Title_Sub holds the parent label, then the "Due:" label beside the due frame.
			var Title_Sub = new StackLayout() {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Title_Sub.Children.Add(AttachedTo);
			Title_Sub.Children.Add(new StackLayout() {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Label() {
						Text = "Due:",
						HorizontalOptions = LayoutOptions.Start,
						TextColor = Color.Black,
						Margin = new Thickness(1.75),
						VerticalOptions = LayoutOptions.Center,
						FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
					},
                    due_frame
                }
            });

			// The two groups sit side by side, and the outer frame places the arrow after them.
			StackLayout content = new StackLayout() {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					Title_Primary,
					Title_Sub
				}
			};

			Content = new Frame() {
				BorderColor = Color.LightGray,
				Margin = 2.5,
				Padding = new Thickness(5),
				HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = new StackLayout() {
					Orientation = StackOrientation.Horizontal,
					BackgroundColor = Color.White,
					Children = {
						content,
						arrow
					}
				}
			};
			
			// Bindings resolve by name against each row's BindingContext, so a context without
			// parent_title or due leaves that text unset.
			AttachedTo.SetBinding(Label.TextProperty, "parent_title");
			due_date.SetBinding(Label.TextProperty, "due");

			due_frame.Content = due_date;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// A binding context that is not a Task (a cleared or recycled row) makes task null,
			// and the frame is left as it is.
			var task = BindingContext as CylaNix.Modules.Task.Models.Task;
			if (task == null)
				return;

			// Colours are chosen once per context change and do not follow later flag changes. The
			// first true flag wins: a task that is both due today and overdue gets the due-today
			// colours. With no flag set, the box goes back to the colour the constructor gave
			// due_frame.
			Device.BeginInvokeOnMainThread(() => {
				if (task.due_today) {
                    due_date.TextColor = Color.Black;
					due_frame.BackgroundColor = Color.FromHex("#ffc107");
				} else if (task.due_this_week) {
                    due_date.TextColor = Color.White;
					due_frame.BackgroundColor = Color.FromHex("#17a2b8");
				} else if (task.overdue) {
                    due_date.TextColor = Color.White;
					due_frame.BackgroundColor = Color.FromHex("#dc3545");
				} else if (task.completed) {
					due_date.TextColor = Color.White;
					due_frame.BackgroundColor = Color.FromHex("#28a745");
				} else {
                    due_date.TextColor = Color.White;
					due_frame.BackgroundColor = Color.FromHex("#6c757d");
				}
			});

		}
	}
}
