/*
 * View model for a create screen. From an object type, it builds an empty model of the class
 * registered for that type and picks the form registered for it. Load runs LoadModel and then
 * LoadForm on a worker thread; the form step needs the model made first. A parent ID and type set
 * before Load are copied into the new model. Both steps are virtual and keep an Object or Form
 * assigned in advance.
 */
using System;
using CylaNix.App;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CylaNix.ViewModels.Object
{
    public class Create : Base, ICreate
    {
        private Models.Objects.Model model;
        public Models.Objects.Model Object 
        { 
            get { return model; }
            // The title comes from the model's own object type, so the value must not be null.
            set 
            { 
                model = value;
                Title = "Create " + Runtime.Objects.GetName(model.GetObjectType());
            }
        }

        protected Type modelType;

        public Form Form { get; set; }

        public Type ModelType
        {
            get
            {
                return modelType;
            }
            set
            {
                modelType = value;
            }
        }

        public int ParentId { get; set; }
        public string ParentType { get; set; }

        public Create(string objectType)
        {
            // Provisional title; it is rebuilt when Object is assigned.
            Title = "Create " + Runtime.Objects.GetName(objectType);
            ObjectType = objectType;
        }

        public async void Load()
        {
            OnBeginLoading();

            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    LoadModel();
                    LoadForm();
                });
            }
            catch(Exception e)
            {
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }

            // Outside the try, so it is raised after errors as well as after success.
            OnFinishedLoading();
        }

        protected virtual void LoadModel()
        {
            // An Object assigned before Load is kept as it is, and ParentId and ParentType are not
            // applied to it.
            if (Object == null)
            {
                modelType = Runtime.Objects.GetType(ObjectType);
                // An unregistered type aborts the load. The exception reaches the catch in Load
                // and is reported as a load error.
                if (modelType == null)
                    throw new NotImplementedException();

                Object = Models.Objects.Model.Create(modelType);
                // A ParentId of 0 or less means no parent; an empty ParentType is skipped too.
                if (ParentId > 0)
                    Object.parent_id = ParentId;
                if (!string.IsNullOrEmpty(ParentType))
                    Object.parent_type = ParentType;
            }
        }

        protected virtual void LoadForm()
        {
            if (model == null)
                return;

            // A preset Form is kept, and only its colours are refreshed from this view model.
            if (Form == null)
                Form = Runtime.Forms.GetForm(model.GetObjectType());
            // GetForm may return null, in which case no colours are set.
            if (Form != null)
            {
                Form.BackgroundColor = BackgroundColor;
                Form.PrimaryColor = PrimaryColor;
                Form.SecondaryColor = SecondaryColor;
            }
        }
    }
}
