/*
 * View model for a read-only detail screen. It loads one object by type and ID, then picks the
 * form registered for the object's type and gives it this view model's colours. Assigning Object
 * syncs ObjectType, ModelType and Title, and the title follows the model's later refreshes. Load
 * needs ObjectType, a non-zero ObjectID and a ModelType before it does anything.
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
    public class View : Base, IView
    {
        private Models.Objects.Model model;
        public Models.Objects.Model Object
        {
            get { return model; }
            set
            {
                model = value;
                // Null is accepted; the type fields and the title are then left as they were.
                if (value != null)
                {
                    ObjectType = value.GetObjectType();
                    // Uses the model's runtime class, so ModelType matches the concrete class that
                    // was loaded.
                    modelType = value.GetType();
                    Title = value.title;
                }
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

        public View()
        {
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
            catch (Exception e)
            {
                OnErrorLoading(new HTTPErrorEventArgs { Code = 0, Message = e.Message });
            }

            // Outside the try, so it is raised after errors as well as after success.
            OnFinishedLoading();
        }

        protected virtual void LoadModel()
        {
            // ModelType must be set before Load unless an earlier Object assignment has set it.
            if (modelType == null)
                throw new NotImplementedException();

            // Waits on the async model load inside the worker started by Load. GetResult rethrows
            // the load's own exception.
            Object = System.Threading.Tasks.Task.Run(async () => { 
                return await Models.Objects.Model.Load(modelType, ObjectID); }
            ).GetAwaiter().GetResult();
            // Attached to the model this load returned, so the title follows that model's
            // refreshes.
            Object.Refreshed += (object s, EventArgs e) =>
            {
                Title = Object.title;
            };
        }

        protected virtual void LoadForm()
        {
            if (model == null)
                return;

            // A preset Form is kept; GetForm may return null, and then no colours are applied.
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
