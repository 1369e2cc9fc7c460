/*
 * Gathers the running app's shared services into one settable holder: session, object list, field
 * builder, user permissions, navigation, search, the App instance and its settings.
 */
using CylaNix.Interfaces;
using CylaNix.Interfaces.DataManager;
using CylaNix.Interfaces.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Services;
using CylaNix.Services.Interface;
using CylaNix.Utilities;

namespace CylaNix.Models
{
    public class RuntimeParams
    {
        public ISessionManager Session { get; set; }
        public IObjectList Objects { get; set; }
        public IFieldBuilder Fields { get; set; }
        public IUserPermissions User { get; set; }
        public NavigationWrapper Nav { get; set; }
        public ISearchManager Search { get; set; }
        public App App { get; set; }
        public AppSettings Settings { get; set; }
    }
}
