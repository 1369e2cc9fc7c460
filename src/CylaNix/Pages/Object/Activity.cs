/*
 * Shows the activity list for one object, identified by type and id, in a pull-to-refresh list
 * that loads further pages on request. The view model does the loading and exposes IsLoading,
 * IsRefreshing and Title, which the page and its controls bind to. A toolbar button opens a
 * create-activity page modally and refreshes the list when that page disappears. The initial load
 * happens on the first appearance only.
 */
using System;

using Xamarin.Forms;

using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;

using CylaNix.Network;
using CylaNix.Models.Objects;

using ViewModel = CylaNix.ViewModels.Object.Activity;

namespace CylaNix.Pages.Object
{
	
    public class Activity : ContentPage
    {
		ViewModel ViewModel;
		
		private SfListView ObjectList;
		private SfPullToRefresh refresh;
		
		private bool firstLoad = true;
		
        public Activity(string type, int id)
        {
			ViewModel = new ViewModel {
				ObjectType = type,
				ObjectID = id,
				Title = "Activity"
			};
			
			BindingContext = ViewModel;
			
			SetBinding(ContentPage.IsBusyProperty, new Binding("IsLoading"));
			SetBinding(ContentPage.TitleProperty, new Binding("Title"));
			
			ViewModel.ErrorLoading += (sender, e) => {
				// Load errors may be raised off the UI thread, so the alert is posted to the main
				// thread.
				Device.BeginInvokeOnMainThread (() => {
	                DisplayAlert("Error: " + e.Code, e.Message, "Ok");
	            });
			};

            ToolbarItems.Add(new ToolbarItem(FontAwesome.Plus, "", async () => {
                // The concrete page type comes from the runtime object registry for this type and
                // the "create_activity" key, and it is constructed with (type, id). The result
                // must be a CreateActivity, or the cast throws.
                var createObject = (CreateActivity)Activator.CreateInstance (App.Runtime.Objects.GetPage(type, "create_activity"),
																			  type, id);
                // Any dismissal of the modal, whether saved or cancelled, triggers a refresh so
                // new activities show up.
                createObject.Disappearing += (sender, e) => { 
					if (ViewModel != null) {
						ViewModel.RefreshObjects.Execute(null); 
					}
				};
                await Navigation.PushModalAsync(createObject);
            }, ToolbarItemOrder.Default, 0));

			ObjectList = new SfListView {
				AutoFitMode = AutoFitMode.Height,
				ItemsSource = ViewModel.Objects,
				ItemTemplate = new DataTemplate(ViewModel.ListViewItem),
				SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
				LoadMoreOption = LoadMoreOption.Manual,
				LoadMoreCommand = ViewModel.LoadMoreObjects
			};
			ObjectList.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoading"));

			refresh = new SfPullToRefresh {
				PullingThreshold = 120,
				RefreshContentWidth = 40,
				RefreshContentHeight = 40,
				RefreshContentThreshold = 40,
				IsRefreshing = false,
				TransitionMode = TransitionType.SlideOnTop,
				PullableContent = ObjectList
			};
			// The refresh spinner follows the view model's IsRefreshing, so the view model decides
			// when it stops.
			refresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing"));
			refresh.Refreshing += Refresh_Refreshing;

			Content = refresh;
			
        }
		
		/// <summary>
		/// Convenience overload that takes the type and id from an existing model object.
		/// </summary>
		public Activity(Model obj) : this(obj.GetObjectType(), obj.id)
		{
		}
		
		private void Refresh_Refreshing(object sender, EventArgs e)
		{
			if (ViewModel != null)
			{
				ViewModel.RefreshObjects.Execute(null);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The flag keeps returns from the pushed create page from triggering a full reload;
			// refreshes after a create come from the Disappearing handler.
			if (firstLoad) {
				LoadInitialData ();
				firstLoad = false;
			}
		}

		public void LoadInitialData ()
		{
			if (ViewModel != null) {
				ViewModel.LoadObjects.Execute(null);
			}
        }

    }
	
}
