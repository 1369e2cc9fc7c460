/*
 * Task list widget for client records; listing and the add button come from TaskWidget.
 */
using CylaNix.App;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.Task.ViewModels;
using CylaNix.Pages.Object;
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class ClientTasks : TaskWidget
	{
		public ClientTasks() : base()
		{
			object_type = "client";
		}
	}
}
