/*
 * Holds the project create page, which can carry a client id into its view model, and the project
 * hub page. The hub builds one table row per enabled project type from its view model. It reloads
 * the counts each time it appears.
 */
using CylaNix.Models;
using CylaNix.Modules.Project.Models;
using CylaNix.Modules.Project.Pages.HVAC;
using CylaNix.Modules.Project.Pages.IT;
using CylaNix.Modules.Project.Pages.Roofing;
using CylaNix.Modules.Project.Pages.Solar;
using CylaNix.Modules.Project.Pages.Windows;
using CylaNix.Modules.Project.ViewModels;
using CylaNix.Pages;
using CylaNix.Pages.Object;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages
{
	public class Create : CylaNix.Pages.Object.Create
	{
		protected int client_id = 0;

		/// <summary>
		/// A call with only a type string picks this overload, because it needs no default
		/// argument; ClientId then stays unset.
		/// </summary>
		public Create(string object_type) : base(object_type)
		{
		}

		/// <summary>
		/// Expects the base to have built a ViewModels.Create; with any other view model, the as
		/// cast yields null.
		/// </summary>
		public Create(string object_type, int client_id = 0) : base(object_type)
		{
			this.client_id = client_id;
			(ViewModel as ViewModels.Create).ClientId = client_id;
		}
	}

	public class ProjectList : ContentPage
	{
		private SortedList<string, ViewCell> projectCells;
		private SortedList<string, string> projectSettings;
		private TableView tableView;
		private TableRoot tableRoot;
		private TableSection actionSection;
		private ViewModels.List ViewModel;

		/// <summary>
		/// new ProjectList() picks this parameterless overload. Both constructors build the view
		/// model before SetupPage, which reads its ProjectTypes.
		/// </summary>
		public ProjectList()
		{
			ViewModel = new ViewModels.List();
			SetupPage();
		}
		public ProjectList(int client_id = 0)
		{
			ViewModel = new ViewModels.List(client_id);
			SetupPage();
		}

		private void SetupPage()
		{
			this.BindingContext = this.ViewModel;

			this.SetBinding(ContentPage.TitleProperty, new Binding("Title"));

			tableRoot = new TableRoot();

			actionSection = new TableSection("Projects");

			projectCells = new SortedList<string, ViewCell>();
			projectSettings = App.Runtime.Modules.getSettings("enabled_projects");

			// One row per enabled project type with its count; a row opens that type's list for the
			// same client.
			foreach (ProjectTypeListItem item in ViewModel.ProjectTypes)
			{
				Label title = new Label { BindingContext = item, HorizontalOptions = LayoutOptions.StartAndExpand };
				title.SetBinding(Label.TextProperty, "Title");
				Label count = new Label { BindingContext = item, HorizontalOptions = LayoutOptions.End };
				count.SetBinding(Label.TextProperty, "ProjectCount");
				ViewCell cell = new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10), Children = { title, count } } };
				// ClientId is read at tap time and passed as the new page's only constructor
				// argument.
				cell.Tapped += async (s, e) => await Navigation.PushAsync((ContentPage)Activator.CreateInstance(item.PageType, ViewModel.ClientId));
				// SortedList.Add throws ArgumentException on a repeated Type. The types that the
				// view model builds come from unique settings keys.
				projectCells.Add(item.Type, cell);
				actionSection.Add(cell);
			}

			tableRoot.Add(actionSection);

			tableView = new TableView
			{
				Root = tableRoot,
				Intent = TableIntent.Form,
				HasUnevenRows = true
			};
			tableView.VerticalOptions = LayoutOptions.StartAndExpand;

			StackLayout stackLayout = new StackLayout();
			stackLayout.Children.Add(tableView);

			this.Content = stackLayout;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The call fires without waiting, so the page shows the previous counts until the new
			// ones come back.
			ViewModel.UpdateProjectCount();
		}
	}
}
