/*
 * Carries a module background image's id and URL.
 */
namespace Abundance.Models
{
	public class ModuleBackgroundImage
	{
		public int id { get; set; }

		public string url { get; set; }
	}
}
