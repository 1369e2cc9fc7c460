/*
 * Model for a DDI tag with a name, sort order, question, template and answer. Every setter except
 * the one for answer raises OnPropertyChanged with its property name.
 */
using CylaNix.Models.Objects;

namespace CylaNix.Modules.DDI.Models
{
    class DDITag : Model
    {
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("name"); }
        }

        private int _order;
        public int order
        {
            get { return _order; }
            set { _order = value; OnPropertyChanged("order"); }
        }

        private string _question;
        public string question
        {
            get { return _question; }
            set { _question = value; OnPropertyChanged("question"); }
        }

        private string _template;
        public string template
        {
            get { return _template; }
            set { _template = value; OnPropertyChanged("template"); }
        }

        private string _answer;
        /// <summary>
        /// Setting answer stores the value without any change notification, so listeners bound to
        /// it are not told when it is set from code.
        /// </summary>
        public string answer
        {
            get { return _answer; }
            set { _answer = value; }
        }
    }
}
