/*
 * Building blocks for a widget frame: a title bar whose chevron button toggles a collapsed flag
 * and raises Collapse, a body that hides or shows its content, and args for alerts. The two views
 * track collapse separately, and nothing here links them. A Collapse handler has to set the body's
 * IsCollapsed to keep them in step.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Views;
using CylaNix.Interfaces.InterfaceBuilder;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
	public class WidgetDisplayAlertEventArgs : EventArgs
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string OkButton { get; set; }
		public string CancelButton { get; set; }
	}

	public class WidgetTitleView : ContentView, IWidgetTitle
	{
		private bool isCollapsed = false;
		public bool IsCollapsed
		{
			get
			{
				return isCollapsed;
			}
			set
			{
				if (value != isCollapsed)
				{
					// The chevron points down while collapsed and up while expanded. Setting the
					// same value again changes nothing.
					if (value == true && isCollapsed == false)
					{
						chevron.Text = FontAwesome.ChevronDown;
					}

					if (value == false && isCollapsed == true)
					{
						chevron.Text = FontAwesome.ChevronUp;
					}
				}
				isCollapsed = value;
			}
		}

		private double titleSize;
		public double TitleSize
		{
			get
			{
				return titleSize;
			}
			set
			{
				// Title and chevron always share one font size.
				titleSize = value;
				titleLabel.FontSize = value;
				chevron.FontSize = value;
			}
		}

		public event EventHandler Collapse;

		protected FAButton chevron;
		protected Label titleLabel;
		/// <summary>
		/// Builds the parts but sets no Content; the title constructors lay them out.
		/// </summary>
		public WidgetTitleView() : base()
		{
			chevron = new FAButton {
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(FAButton)),
				Text = FontAwesome.ChevronUp,
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.FromHex("#007bff"),
				Margin = new Thickness(5, 0, 0, 0)
			};

			titleLabel = new Label {
				HorizontalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Color.FromHex("#212529"),
				Margin = new Thickness(0, 10, 0, 0)
			};

			this.HorizontalOptions = LayoutOptions.FillAndExpand;
			chevron.Clicked += OnCollapse;
		}

		public WidgetTitleView(string title) : this()
		{
			titleLabel.Text = title;

			StackLayout Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 0),
				Children =
				{
					titleLabel,
					chevron
				}
			};

			this.Content = Content;
		}

		public WidgetTitleView(string title, List<View> additionalItems) : this(title)
		{
			StackLayout c = this.Content as StackLayout;

			foreach (View item in additionalItems)
			{
				// Inserting before the last child keeps the chevron at the end, and the added
				// items keep their given order.
				c.Children.Insert(c.Children.Count - 1, item);
			}
		}

		protected virtual void OnCollapse(object sender, EventArgs e)
		{
			// The flag flips before listeners run, so they read the new state. The sender passed
			// on is the chevron button.
			this.IsCollapsed = !this.IsCollapsed;
			if (this.Collapse != null)
			{
				this.Collapse(sender, e);
			}
		}
	}

	public class WidgetContentView : ContentView, IWidgetBody
	{
		private bool isCollapsed = false;
		public bool IsCollapsed { 
			get
			{
				return isCollapsed;
			}
			set {
				if (value != isCollapsed)
				{
					if (value == true && isCollapsed == false)
						Collapse();

					if (value == false && isCollapsed == true)
						Expand();

					// Asks for a new measure, since the content's visibility changed.
					this.InvalidateMeasure();
				}

				isCollapsed = value;

			}
		}

		public WidgetContentView() : base()
		{
			this.HorizontalOptions = LayoutOptions.FillAndExpand;
		}
		public WidgetContentView(View content) : this()
		{
			this.Content = content;
		}

		public void Collapse()
		{
			// Only the current Content is hidden. Content set later, as SetLoadingContent does, is
			// not hidden by this call.
			if (this.Content != null)
			{
				this.Content.IsVisible = false;
			}
		}

		public void Expand()
		{
			if (this.Content != null)
			{
				this.Content.IsVisible = true;
			}
		}

		public void SetLoadingContent()
		{
			// Replaces any previous content with a busy indicator until the caller sets Content
			// again.
			Content = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
					{
						VerticalOptions = LayoutOptions.Center,
						AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Gear,
						Title = "Loading...",
						TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Bottom
					}
				}
			};
		}
	}
}
