using Xamarin.Forms;

namespace CylaNix.Models
{
    /// <summary>
    /// Menu entry; Label is its text and its key, and an empty Capability means it is always shown.
    /// </summary>
    public class NavigationItem
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Capability { get; set; }
        public Page Target { get; set; }
        public bool IsFirst { get; set; }
    }
}
