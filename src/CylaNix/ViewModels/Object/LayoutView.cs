/*
 * View model for a read-only layout screen. It loads one object by type and ID, then takes the
 * layout registered for the object's type and gives it this view model's colours. Assigning Object
 * syncs ObjectType, ModelType and Title from the model. The title then follows the model's later
 * refreshes through its Refreshed event. Load needs ObjectType, a non-zero ObjectID and a
 * ModelType first.
 */
using System;
using System.Threading.Tasks;
using CylaNix.App;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Network;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CylaNix.ViewModels.Object
{
    public class LayoutView : Base, ILayoutView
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

        public Layout Layout { get; set; }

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

        public LayoutView()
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
                    LoadLayout();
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
            Object = Task.Run(async () =>{ return await Models.Objects.Model.Load(modelType, ObjectID); }).GetAwaiter().GetResult();
            // The handler is attached to the model this load returned. It keeps the title in step
            // whenever that model reports a refresh.
            Object.Refreshed += (object s, EventArgs e) =>
            {
                Title = Object.title;
            };
        }

        protected virtual void LoadLayout()
        {
            if (model == null)
                return;

            // A preset Layout is kept; GetLayout may return null, and then no colours are applied.
            if (Layout == null)
                Layout = Runtime.Layouts.GetLayout(model.GetObjectType());
            if (Layout != null)
            {
                Layout.BackgroundColor = BackgroundColor;
                Layout.PrimaryColor = PrimaryColor;
                Layout.SecondaryColor = SecondaryColor;
            }
        }
    }
}
