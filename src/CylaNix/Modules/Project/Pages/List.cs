/*
 * Project list page built on the generic object list. When client_id is above zero, loading is
 * limited to that client's projects. The create action opens a project create page for that client
 * and passes on any parent arguments. The list reloads when that page closes.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models;
using CylaNix.Services;
using CylaNix.ViewModels;
using Xamarin.Forms;
using Syncfusion.SfDataGrid.XForms;
using Plugin.ExternalMaps;
using Newtonsoft.Json;

namespace CylaNix.Modules.Project.Pages
{
    public class List : CylaNix.Pages.Object.List
    {
        protected int client_id = 0;

        public List(string objectType, string capability) : base(objectType, capability) { }

        protected void ViewModel_BeginLoading(object sender, EventArgs e)
        {
            if (client_id > 0)
            {
                // Clearing first makes the client filter the only one. For example, client_id 42
                // gives the filter client_id equal ["42"].
                ViewModel.Filters.Clear();

                ViewModel.Filters.Add(new Filter
                {
                    property = "client_id",
                    @operator = "equal",
                    value = new string[] { client_id.ToString() }
                });
            }
        }

        protected override async void ShowCreatePage()
        {
            // CreateScreenType must have a (string, int) constructor and derive from Create, or
            // this call or the cast throws.
            var createPage = (Create)Activator.CreateInstance(CreateScreenType, ViewModel.ObjectType, client_id);

            if (ViewModel.Arguments.ContainsKey("parent_id") && ViewModel.Arguments.ContainsKey("parent_type"))
            {
                // int.Parse throws if parent_id is not an integer string.
                createPage.ParentID = int.Parse(ViewModel.Arguments["parent_id"]);
                createPage.ParentType = ViewModel.Arguments["parent_type"];
            }

            createPage.Disappearing += (sender, e) =>
            {
                // Reloading here makes a newly saved project appear when the user comes back to
                // the list.
                LoadInitialData();
            };

            await Navigation.PushAsync(createPage);
        }
    }
}
