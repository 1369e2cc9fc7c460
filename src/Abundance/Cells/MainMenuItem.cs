/*
 * Carries what a main menu tile shows: text, colours, badge and the module it opens. Only
 * BadgeMessage is a bindable property, so only badge changes reach bindings after the tile is
 * drawn; the other values should be set before binding.
 */
using System;
using Xamarin.Forms;
using Abundance.Models;

namespace Abundance.Cells
{
	/// <summary>
	/// One menu tile. A module tile takes its icon and background image from its module unless
	/// they are set.
	/// </summary>
	public class MainMenuItem : BindableObject
	{
		public static readonly BindableProperty BadgeMessageProperty =
			BindableProperty.Create("BadgeMessage", typeof(string), typeof(MainMenuItem), "");

		public string Text { get; set; }
		public Color TextColor { get; set; }
		public Color BackgroundColor { get; set; }
		public Module Module { get; set; }
		public bool HasBadge { get; set; }

		public string BadgeMessage
		{
			get { return (string)GetValue(BadgeMessageProperty); }
			set { SetValue(BadgeMessageProperty, value); }
		}

		private Uri _backgroundImageUri;
		/// <summary>
		/// An image set here wins; otherwise a new Uri is built from the module's background image
		/// url on each read.
		/// </summary>
		public Uri BackgroundImageUri
		{
			get {
				if (_backgroundImageUri == null && Module != null && Module.backgroundImage != null && !string.IsNullOrEmpty(Module.backgroundImage.url))
				{
					return new Uri(Module.backgroundImage.url);
				}
				return _backgroundImageUri;
			}
			set { _backgroundImageUri = value; }
		}

		public string Icon
		{
			get { return Module == null ? "" : Module.icon; }
		}
	}
}
