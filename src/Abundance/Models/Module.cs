/*
 * Holds one app module's configuration: slug, name, colors, background image, nav flag and a
 * string-to-string settings list that other classes read by key. The icon is derived from the
 * slug: eight known slugs map to FontAwesome glyph strings and any other slug returns an empty
 * string.
 */
using System.Collections.Generic;

namespace Abundance.Models
{
	public class Module
	{
		private string slug = "";
		private string _color = "";
		private string _name = "";
		private string _textColor = "";

		/// <summary>
		/// Starts empty; reading a missing key with the indexer throws KeyNotFoundException.
		/// </summary>
		private SortedList<string, string> _settings = new SortedList<string, string>();
		public bool HasNav {get;set;}

		public ModuleBackgroundImage backgroundImage { get; set; }

		public string Slug
		{
			get { return slug; }
			set { slug = value; }
		}

		public string color
		{
			get{ return _color; }
			set{ _color = value; }
		}

		public string icon
		{
			get {
				// For example, "deals" gives UsdSquare; the invoice slug is matched in the
				// singular, "invoice".
				switch (slug) {
					case "appointments":
						return CylaNix.FontAwesome.Calendar;
					case "deals":
						return CylaNix.FontAwesome.UsdSquare;
					case "rewards":
						return CylaNix.FontAwesome.Gift;
					case "messages":
						return CylaNix.FontAwesome.Envelope;
					case "invoice":
						return CylaNix.FontAwesome.FileInvoice;
					case "contact":
						return CylaNix.FontAwesome.Phone;
					case "referrals":
						return CylaNix.FontAwesome.Users;
					case "settings":
						return CylaNix.FontAwesome.Cogs;

				}
				return "";
			}
		}

		public string name
		{
			get{ return _name; }
			set{ _name = value; }
		}

		public string textColor
		{
			get { return _textColor; }
			set { _textColor = value; }
		}

		public SortedList<string, string> settings
		{
			get { return _settings;}
			set { _settings = value;}
		}

	}
}
