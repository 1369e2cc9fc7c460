/*
 * Shows a caption and a read-only label that names an object's parent. The label starts with a
 * chevron glyph and is replaced by the parent object's title once a type and a positive id are
 * known. The constructor stores the type and id, then calls UpdateText, which fetches the parent
 * through App.Runtime.Objects when no model is passed in. Value is the label's own text, so it
 * holds the glyph until a title arrives. The ParentType and ParentID setters raise a "Value"
 * change but do not refresh the title.
 */
using System.Threading.Tasks;
using CylaNix.Models.Objects;
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditParentCell : EditCell
    {
        private Label Display;
        private FALabel Text;
        private string parentType;
        private int parentId;
        public override string Value
        {
            get
            {
                return Text.Text;
            }
            set
            {
                Text.Text = value;
                OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Setting this does not fetch the new parent, so callers must call UpdateText afterwards
        /// to show its title.
        /// </summary>
        public string ParentType
        {
            get
            {
                return parentType;
            }
            set
            {
                parentType = value;
                OnPropertyChanged("Value");
            }
        }
        public int ParentID
        {
            get
            {
                return parentId;
            }
            set
            {
                parentId = value;
                OnPropertyChanged("Value");
            }
        }
        protected override void OnPrimaryColorChanged()
        {
            base.OnPrimaryColorChanged();
            Display.TextColor = PrimaryColor;
        }
        protected override void OnSecondaryColorChanged()
        {
            base.OnSecondaryColorChanged();
            Text.TextColor = SecondaryColor;
        }
        /// <summary>
        /// Does nothing unless ParentID is above 0 and ParentType is non-empty. Passing obj skips
        /// the fetch.
        /// </summary>
        public void UpdateText( Model obj=null)
        {
            if (ParentID > 0 && !string.IsNullOrEmpty(ParentType)) {
                if (obj == null) {
                    // Reading Result blocks the caller until the lookup finishes, so the
                    // constructor waits for the fetch.
                    Task<Model> t = Task.Run(async () => await App.Runtime.Objects.GetInstance(ParentType, ParentID));
                    obj = t.Result;
                }
                if (obj != null) {
                    // The title is written straight to the label, not through Value, so no change
                    // is raised. A null result leaves the current text in place.
                    Text.Text = obj.title;
                }
            }
        }
        public EditParentCell(string name, string object_type,int object_id)
        {
            Display = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Text = new FALabel()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = FontAwesome.ChevronRight,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(FALabel))
            };
            parentType = "";
            // The fields are set directly instead of through the notifying properties, so no
            // change is raised during construction.
            parentId = object_id;

            parentType = object_type;
           
            Display.Text = name;
         
            StackLayout cellWrapper = new StackLayout();
            cellWrapper.Padding = 5;
            cellWrapper.Orientation = StackOrientation.Vertical;

            cellWrapper.Children.Add(Display);
            cellWrapper.Children.Add(Text);

            SetupView(cellWrapper);

            // This must come after the fields are set, or the guard in UpdateText skips the fetch.
            UpdateText(null);
        }
    }
}
