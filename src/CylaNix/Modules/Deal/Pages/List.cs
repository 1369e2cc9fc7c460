/*
 * Lists deals for one client. When client_id is positive, the loading handler replaces the view
 * model's filters with a single match on that client. New deals are created with that id and any
 * parent id and type, and the list reloads when the create page closes.
 */
using CylaNix.Models;
using CylaNix.Pages.Object;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace CylaNix.Modules.Deal.Pages
{
    public class List : CylaNix.Pages.Object.List
    {
        protected int client_id = 0;

        public List(string objectType, string capability) : base(objectType, capability)
        {
            
        }

        #region Methods
        protected void ViewModel_BeginLoading(object sender, EventArgs e)
        {
            if (client_id > 0) {
                // Clearing first drops every earlier filter; with client_id at 0 the filters are
                // left as they are.
                ViewModel.Filters.Clear();

                ViewModel.Filters.Add(
                   new Filter
                   {
                       property = "client_id",
                       @operator = "equal",
                       value = new[] { client_id.ToString() }
                   });                
            }
        }
        protected override async void ShowCreatePage()
        {
            // CreateScreenType needs a constructor taking a string and an int, or CreateInstance
            // throws.
            var createPage = (CylaNix.Pages.Object.Create)Activator.CreateInstance(CreateScreenType, ViewModel.ObjectType,client_id);
            if (ViewModel.Arguments.ContainsKey("parent_id") && ViewModel.Arguments.ContainsKey("parent_type"))
            {
                // int.Parse throws if parent_id is not a whole number.
                createPage.ParentID = int.Parse(ViewModel.Arguments["parent_id"]);
                createPage.ParentType = ViewModel.Arguments["parent_type"];
            }
            createPage.Disappearing += (sender, e) => { 
                // Runs whenever the create page disappears, saved or not.
                LoadInitialData();
            };
            await Navigation.PushAsync(createPage);
        }
        #endregion
    }
}
