/*
 * View model for an edit screen. It loads an existing object by type and ID through the model
 * layer, then picks the form registered for the object's type and gives it this view model's
 * colours. Load does nothing until ObjectType and a non-zero ObjectID are set. ModelType must also
 * be set, or the load ends in a load error.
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
    public class Edit : Base, IEdit
    {
        private Models.Objects.Model model;
        public Models.Objects.Model Object 
        {
            get { return model; }
            // The title becomes "Edit " plus the model's title, so the value must not be null.
            set
            {
                model = value;
                Title = "Edit " + value.title;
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

        public Edit()
        {
            // Placeholder title, shown until an object is loaded.
            Title = "Edit";
        }

        public async void Load()
        {
            // Returns without raising any loading event when the object is not identified.
            if (string.IsNullOrEmpty(ObjectType) || ObjectID == 0)
                return;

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
            if (modelType == null)
                throw new NotImplementedException();

            // The async model load runs on the thread pool and is waited on here. This keeps
            // LoadModel synchronous inside the worker that Load already started, and GetResult
            // rethrows the load's own exception rather than a wrapper.
            Object = System.Threading.Tasks.Task.Run(async () => { 
                return await Models.Objects.Model.Load(modelType, ObjectID); }
            ).GetAwaiter().GetResult();
        }

        protected virtual void LoadForm()
        {
            if (model == null)
                return;

            // A preset Form is kept, and only its colours are refreshed.
            if (Form == null)
                Form = Runtime.Forms.GetForm(model.GetObjectType());
            if (Form != null)
            {
                Form.BackgroundColor = BackgroundColor;
                Form.PrimaryColor = PrimaryColor;
                Form.SecondaryColor = SecondaryColor;
            }
        }
    }
}
