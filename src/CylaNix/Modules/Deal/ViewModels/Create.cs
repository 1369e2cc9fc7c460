/*
 * Creates a new deal model for the configured object type and stamps it with ClientId.
 */
using System;
using CylaNix.Models.Objects;
using CylaNix.ViewModels;
using CylaNix.ViewModels.Object;

namespace CylaNix.Modules.Deal.ViewModels
{
    internal class Create : CylaNix.ViewModels.Object.Create
    {
        public int ClientId { get; set; }

        public Create(string objectType) : base(objectType)
		{
		}

		protected override void LoadModel()
		{//start LoadModel
			this.modelType = CylaNix.App.Runtime.Objects.GetType(ObjectType);

			// An object type with no registered model type cannot be built.
			if (modelType == null)
				throw new NotImplementedException();

			this.Object = Model.Create(this.modelType);
            ((Models.Deal) Object).client_id = ClientId;
        }//end LoadModel


	}
}
