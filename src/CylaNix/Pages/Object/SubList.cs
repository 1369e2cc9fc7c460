/*
 * A List page narrowed to the children of one parent object. SetupPage resolves the "sublist" view
 * model together with the create and view pages from the object registry, taking "layout_view"
 * when the type has layouts, and derives the acl name. SetupViewModel then builds the view model
 * with the object type, parent type and parent id.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CylaNix.Models.Objects;

namespace CylaNix.Pages.Object
{
    class SubList : List
    {
        public int ParentId { get; set; }
        public string ParentType { get; set; }

        public SubList(string objectType, string capability, string parentType, int parentId) : base(objectType, capability)
        {
            this.ParentType = parentType;
            this.ParentId = parentId;
        }

        protected override void SetupPage()
        {
            ViewModelType = CylaNix.App.Runtime.Objects.GetViewModel(object_type, "sublist");
            CreateScreenType = CylaNix.App.Runtime.Objects.GetPage(object_type, "create");
            ViewScreenType = CylaNix.App.Runtime.Objects.GetPage(object_type, "view");

            if (CylaNix.App.Runtime.Objects.GetRegisteredObject(object_type).hasLayouts)
            {
                ViewScreenType = CylaNix.App.Runtime.Objects.GetPage(object_type, "layout_view");
            }

            // acl is kept when already set; otherwise it comes from the registered object's acl,
            // or failing that from the lowercased name GetName returns.
            if (String.IsNullOrEmpty(acl))
            {
                if (!String.IsNullOrEmpty(CylaNix.App.Runtime.Objects.GetRegisteredObject(object_type).acl))
                {
                    acl = CylaNix.App.Runtime.Objects.GetRegisteredObject(object_type).acl;
                }
                else
                {
                    acl = CylaNix.App.Runtime.Objects.GetName(object_type, true, true).ToLower();
                }
            }
        }

        protected override void SetupViewModel()
        {
            // The argument order must match the sublist view model's constructor: object type,
            // parent type, parent id. The title is bound to the view model instead of being set
            // here.
            ViewModel = (CylaNix.ViewModels.Object.SubList)Activator.CreateInstance(ViewModelType, ObjectType, ParentType, ParentId);

            BindingContext = ViewModel;

            SetBinding(IsBusyProperty, new Binding("IsLoading"));
            SetBinding(TitleProperty, new Binding("Title"));
        }
    }
}
