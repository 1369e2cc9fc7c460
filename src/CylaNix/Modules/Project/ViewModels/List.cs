/*
 * Builds the list of enabled project types for the hub page and fills in their counts from the
 * server. Each known settings key becomes an item with a title and a list page type. A count
 * request, filtered by client when one is set, then sets the counts from the JSON reply.
 */
using CylaNix.Models;
using CylaNix.Models.Objects;
using CylaNix.Modules.Project.Models;
using CylaNix.Modules.Project.Pages;
using CylaNix.Modules.Project.Pages.HVAC;
using CylaNix.Modules.Project.Pages.IT;
using CylaNix.Modules.Project.Pages.Roofing;
using CylaNix.Modules.Project.Pages.Solar;
using CylaNix.Modules.Project.Pages.Windows;
using CylaNix.Network;
using CylaNix.Pages.Object;
using CylaNix.ViewModels;
using CylaNix.ViewModels.Object;
using Newtonsoft.Json.Linq;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Modules.Project.ViewModels
{
	using Task = System.Threading.Tasks.Task;
	class List : Base
	{
		private int client_id;
		public int ClientId
		{
			get { return client_id; }
			set
			{
				client_id = value;
			}
		}

		private List<ProjectTypeListItem> projectTypes = new List<ProjectTypeListItem>();

		public List<ProjectTypeListItem> ProjectTypes
		{
			get { return projectTypes; }
			set
			{
				projectTypes = value;
			}
			
		}

		/// <summary>
		/// This is a field initializer, so it is filled before the constructor body reads its keys.
		/// </summary>
		private SortedList<string, string> projectSettings = App.Runtime.Modules.getSettings("enabled_projects");

		public List(int client_id = 0)
		{
			this.client_id = client_id;

			this.Title = "Projects";

			foreach (string key in projectSettings.Keys)
			{
				Type pageType = null;

				// Keys outside these five leave pageType null and get no item. For example,
				// "solar" gets the title lookup "project_solar", which is SolarProject's object
				// type.
				switch (key)
				{
					case "solar":
						pageType = typeof(CylaNix.Modules.Project.Pages.Solar.List);
						break;
					case "hvac":
						pageType = typeof(CylaNix.Modules.Project.Pages.HVAC.List);
						break;
					case "roofing":
						pageType = typeof(CylaNix.Modules.Project.Pages.Roofing.List);
						break;
					case "windows":
						pageType = typeof(CylaNix.Modules.Project.Pages.Windows.List);
						break;
					case "it":
						pageType = typeof(CylaNix.Modules.Project.Pages.IT.List);
						break;
				}
				if (pageType != null)
				{
					projectTypes.Add(new ProjectTypeListItem()
					{
						Type = key,
						Title = App.Runtime.Objects.GetName($"project_{key}", false, true),
						PageType = pageType,
						ProjectCount = 0
					});
				}
			}
			// UpdateProjectCount is async void, so the constructor returns with every count still
			// at zero.
			UpdateProjectCount();
		}

		public async void UpdateProjectCount()
		{
			try
			{
				string Result = "";

				await Task.Run(() =>
				{
					string postData = "";

					// A client id of zero or less sends no filter; client 42 sends "client_id=42".
					if (client_id > 0) { postData = $"client_id={client_id}"; }

					using (var postRequest = new App.Network.PostRequest("/api/v1/crmobjects/project/count", postData, false))
					{
						postRequest.DataReceived += (s, d) =>
						{
							Result = d.Data;
						};
						postRequest.HTTPError += (s, d) =>
						{
							OnErrorLoading(d);
						};
						postRequest.SendRequest();
					}
				});

				// Result is read only after the task ends. If it is empty, parsing is skipped and
				// the counts keep their values.
				if (!string.IsNullOrEmpty(Result))
				{
					ProcessResults(Result);
				}
			}
			catch (Exception e)
			{
				// Any exception from the request task or from parsing lands here and is reported
				// with code 0.
				OnErrorLoading(new HTTPErrorEventArgs() { Code = 0, Message = e.Message });
			}
		}

		private void ProcessResults(string result)
		{
			JObject results = JObject.Parse(result);

			foreach (JToken token in results.Children())
			{
				if (token is JContainer)
				{
					JProperty json = token as JProperty;
					// A reply like {"solar":3,"it":0} sets solar to 3 and it to 0. Names with no
					// matching item are ignored.
					ProjectTypeListItem item = projectTypes.Where(x => x.Type == json.Name).FirstOrDefault();
					if (item != null)
					{
						// int.Parse throws on a non-integer such as 3.5, which ends the loop.
						// Counts already set stay, and UpdateProjectCount reports the error.
						item.ProjectCount = int.Parse(json.Value.ToString());
					}
				}
			}
		}
	}
}
