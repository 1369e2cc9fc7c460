/*
 * Carries branding as nested sorted string maps, app settings as one sorted map, and the list of
 * modules.
 */
using System.Collections.Generic;

namespace Abundance.Models
{
    public class AppConfigResponse
    {
        public SortedList<string, SortedList<string,string>> branding;
        public SortedList<string, string> app_settings;
        public List<Module> modules;
    }
}
