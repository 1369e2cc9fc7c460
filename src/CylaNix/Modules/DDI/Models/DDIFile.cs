using CylaNix.Models.Objects;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace CylaNix.Modules.DDI.Models
{
    /// <summary>
    /// Class representation of a single DDI file.
    /// 
    /// A DDI file is uploaded either from a scan or from a file
    /// on the user's phone.
    /// </summary>
	public class DDIFile : Model
    {
        private string _tags;
        public string tags
        {
            get { return _tags; }
            set { _tags = value; OnPropertyChanged("tags"); }
        }

        private int _pages;
        public int pages
        {
            get { return _pages; }
            set { _pages = value; OnPropertyChanged("pages"); }
        }

        private string _template;
        public string template
        {
            get { return _template; }
            set { _template = value; OnPropertyChanged("template"); }
        }

        private string _security;
        public string security
        {
            get { return _security; }
            set { _security = value; OnPropertyChanged("security"); }
        }

        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("type"); }
        }

        public DDIFile()
        {
            ObjectType = "ddi_file";
        }
    }
}
