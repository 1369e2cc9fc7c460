/*
 * Shows one file full-page. The constructor fills the view model with theme colours, object type,
 * id and the file model type, then shows loading content; SetupPage picks the file view model.
 * SetupForm casts the loaded object to File and shows five image MIME types in a cached image.
 * Every other type goes to a web view, and both load from the file's url.
 */
using System;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Forms.Platform;
using CylaNix.Modules.File.Models;

namespace CylaNix.Modules.File.Pages
{
	class View : CylaNix.Pages.Object.View
	{//start class View

		public View(string object_type, int object_id) : base()
		{//start View
			this.object_type = object_type;
			SetupUI();

			ViewModel.PrimaryColor         = Color.FromHex(CylaNix.App.Settings.PrimaryColor);
			ViewModel.SecondaryColor       = Color.FromHex(CylaNix.App.Settings.SecondaryColor);
			ViewModel.ObjectType     = object_type;
			ViewModel.ObjectID       = object_id;
			ViewModel.ModelType      = CylaNix.App.Runtime.Objects.GetType("file");

			SetLoadingContent();
		}//end View


		/// <summary>
		/// Takes the type and id from an already loaded model.
		/// </summary>
		public View(Model obj) : this(obj.GetObjectType(), obj.id)
		{
			// All is done in the constructor that this is calling
		}

		protected override void SetupPage()
		{
			ViewModelType = CylaNix.App.Runtime.Objects.GetViewModel("file","view");
		}

		protected override void SetupForm()
		{
			var file = (CylaNix.Modules.File.Models.File)this.ViewModel.Object;

			var type = file.type;

			// The match is exact and case-sensitive, so image/webp or IMAGE/PNG goes to the web
			// view.
			if (type == "image/jpg" || type == "image/jpeg" || type == "image/png" || type == "image/gif" || type == "image/tif")
			{
				var image = new CachedImage { Source = file.url, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
				Content = image;
			}
			else
			{
				Content = new WebView { Source = file.url, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			}
		}

	}//end class View
}
