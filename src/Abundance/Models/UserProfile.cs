using System.Collections.Generic;

namespace Abundance.Models
{
	/// <summary>
	/// The profile the server attaches to a user; its custom data wins over the user's own.
	/// </summary>
	public class UserProfile
	{
		public Dictionary<string, string> custom_data { get; set; } = new Dictionary<string, string>();
	}
}
