/*
 * Solar project list. It hands "project_solar" and "solar-projects" to the shared project list,
 * then sets the client and create screen before SetupUI runs.
 */
using CylaNix.Models.Objects;
using CylaNix.Modules.Project.Models;
using CylaNix.Modules.Project.Pages.Solar;
using CylaNix.Modules.Project.ViewModels;
using CylaNix.Modules.Project.ViewModels.Solar;
using CylaNix.Pages;
using CylaNix.Pages.Object;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.Pages.Solar
{
	public class List : CylaNix.Modules.Project.Pages.List
	{

		/// <summary>
		/// ProjectList builds this page by reflection with one int argument, so the constructor
		/// must keep a single int parameter.
		/// </summary>
		public List(int client_id = 0) : base("project_solar", "solar-projects")
		{
			this.client_id = client_id;
			this.CreateScreenType = typeof(Create);
			SetupUI();
			ViewModel.BeginLoading += new System.EventHandler(ViewModel_BeginLoading);
		}
	}
}
