/*
 * Prepares a new Project for the create screen. LoadModel looks up the model type registered for
 * ObjectType, builds an instance and copies ClientId onto it, so ClientId must be set before
 * LoadModel runs.
 */
using System;
using CylaNix.App;
using CylaNix.Models.Objects;
using CylaNix.Modules.Project.Models;

namespace CylaNix.Modules.Project.ViewModels
{
	class Create : CylaNix.ViewModels.Object.Create
	{
		#region Properties

		private int client_id;
		public int ClientId
		{
			get => client_id;
			set
			{
				client_id = value;
			}
		}

		#endregion

		#region Constructors

		public Create(string objectType) : base(objectType)
		{
		}

		#endregion

		#region Controllers

		protected override void LoadModel()
		{
			modelType = Runtime.Objects.GetType(ObjectType);
			if (modelType == null)
			{
				// No model type is registered for ObjectType, so nothing can be built.
				throw new NotImplementedException();
			}

			Object = Model.Create(modelType);
			(Object as CylaNix.Modules.Project.Models.Project).client_id = client_id;
		}

		#endregion
	}
}
