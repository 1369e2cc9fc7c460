/*
 * Wraps a view supplied by a subclass in a borderless Frame that reports taps through the Tapped
 * event and marks required fields that are empty. SetupView must run before any marking takes
 * effect, since Highlight and Normalize do nothing while the frame is null. Setting Value on a
 * required cell with validation enabled switches between the highlighted and normal look.
 */
using System;
using CylaNix.Interfaces.Cells;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
	public class EditCell : ContentView, IEditFieldCell
	{
		bool _isRequired;
		Frame frame;

		/// <summary>
		/// The default is an empty string, and binding is two-way unless set otherwise.
		/// </summary>
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(
			nameof(Value),
			typeof(string),
			typeof(EditCell), String.Empty,
			defaultBindingMode: BindingMode.TwoWay);

		public event EventHandler Tapped;
		public bool NeedsValidation { get; set; } = true;
		public bool isHighlighted { get; set; }
		public bool isRequired {
			get => _isRequired;
			// Before SetupView this has no visible effect, because the frame does not exist yet.
			set {
				_isRequired = value;
				if (value)  {
					Highlight();
				}
				else {
					Normalize();
				}
			} }

		public virtual string Value {
			get => (string)base.GetValue(ValueProperty);
			set { base.SetValue(ValueProperty, value);
				// For example, a required cell given "" is highlighted, and the same cell given
				// "abc" is normalized.
				if (isRequired && NeedsValidation && frame != null) {
					if (String.IsNullOrEmpty(value))
						Highlight();
					else {
						Normalize();
					}
				}
			}
		}

		Xamarin.Forms.Color primaryColor;
		public Xamarin.Forms.Color PrimaryColor
		{
			get => primaryColor;
			set
			{
				primaryColor = value;
				OnPrimaryColorChanged();
			}
		}
		/// <summary>
		/// These are hooks for subclasses; the base class does nothing when a colour changes.
		/// </summary>
		protected virtual void OnPrimaryColorChanged()
		{
		}
		Xamarin.Forms.Color secondaryColor;
		public Xamarin.Forms.Color SecondaryColor
		{
			get => secondaryColor;
			set
			{
				secondaryColor = value;
				OnSecondaryColorChanged();
			}
		}
		protected virtual void OnSecondaryColorChanged()
		{
		}

		protected void SetupView(View view)
		{
			frame = new Frame()
			{
				Padding = 1,
				Margin = 1,
				Content = view,
				BorderColor = Color.Transparent,
				HasShadow = false
			};
			// This reapplies a requirement that was set before the frame existed.
			if (isRequired && NeedsValidation) {
				Highlight();
			}
			TapGestureRecognizer recognizer = new TapGestureRecognizer();
			recognizer.Tapped += (s, e) => { OnTapped(e); };
			frame.GestureRecognizers.Add(recognizer);
			Content = frame;
		}

		protected virtual void OnTapped(EventArgs e)
		{
			Tapped?.Invoke(this, e);
		}

		public void Highlight()
		{
			if (frame != null && NeedsValidation) {
				// On other platforms nothing changes on screen, but isHighlighted is still
				// updated.
				switch (Device.RuntimePlatform)
				{
					case (Device.iOS):
						{
							frame.BorderColor = Color.Red;
							break;
						}
					case (Device.Android):
						{
							frame.HasShadow = true;
							break;
						}
				}
				this.isHighlighted = true;
			}
		}
		public void Normalize()
		{
			if (frame != null && NeedsValidation)
			{
				switch (Device.RuntimePlatform)
				{
					case (Device.iOS):
						{
							frame.BorderColor = Color.Transparent;
							break;
						}
					case (Device.Android):
						{
							frame.HasShadow = false;
							break;
						}
				}
				this.isHighlighted = false;
			}
		}
	}
}
