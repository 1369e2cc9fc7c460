/*
 * Dashboard view model: sets a plain model and title, then loads the "dashboard" layout and gives
 * it this model's colors.
 */
using System;
using CylaNix.ViewModels.Object;

namespace CylaNix.ViewModels
{
	class Dashboard : LayoutView
	{		
		public Dashboard()
		{

		}

		protected override void LoadModel()
		{
			Object = new Models.Objects.Model();
			Title = "Dashboard";
		}

		protected override void LoadLayout()
		{
			Layout = App.Runtime.Layouts.GetLayout("dashboard");

			// The lookup can return null; the layout then stays null and no colors are copied.
			if (Layout != null)
			{
				Layout.BackgroundColor = BackgroundColor;
				Layout.PrimaryColor = PrimaryColor;
				Layout.SecondaryColor = SecondaryColor;
			}
		}
	}
}
