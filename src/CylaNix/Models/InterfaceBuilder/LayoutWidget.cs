/*
 * One widget entry of a layout: the widget slug, its panel title, its column and its string
 * settings.
 */
using System.Collections.Generic;

namespace CylaNix.Models.InterfaceBuilder
{
    public class LayoutWidget
    {
        public string Slug { get; set; }
        public string Title { get; set; }
        public int Column { get; set; }
        public SortedList<string, string> Settings { get; set; }
    }
}
