/*
 * Task list page built on the generic object list. After the base setup, a gated block can add a
 * two-segment Mine/All control to the list header, under the search box, so the user can switch
 * the view model's MineOnly filter.
 */
using System;
using System.Collections.Generic;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace CylaNix.Modules.Task.Pages {
	class List : CylaNix.Pages.Object.List {

		public List (string objectType, string capability) : base(objectType, capability) { }

		protected override void SetupPage () {
			base.SetupPage();
			if(App.Gate.Allows("view-other-tasks") && false) {
				SfSegmentedControl segmentedControl = new SfSegmentedControl() {
					ItemsSource = new List<String>() { "Mine", "All" },
					VisibleSegmentsCount = 2,
					SelectedIndex = 0,
					SelectionIndicatorSettings = new SelectionIndicatorSettings() {
						Position = SelectionIndicatorPosition.Fill
					}
				};
				// Index 0 (Mine) sets MineOnly to true and index 1 (All) sets it to false, then
				// refreshes the objects so the list reloads with the new filter.
				segmentedControl.SelectionChanged += (s, eb) => {
					if (segmentedControl.SelectedIndex == 0) {
						(ViewModel as ViewModels.List).MineOnly = true;
					} else {
						(ViewModel as ViewModels.List).MineOnly = false;
					}
					ViewModel.RefreshObjects.Execute(null);
					return;
				};
				// Each header build puts the same SearchObjects and segmented control instances
				// into a new vertical stack, search box first.
				ObjectList.HeaderTemplate = new DataTemplate(() => {
					StackLayout searchHolder = new StackLayout() {
						Orientation = StackOrientation.Vertical
					};
					searchHolder.Padding = new Xamarin.Forms.Thickness(0, 0, 0, 0);
					searchHolder.Children.Add(SearchObjects);
					searchHolder.Children.Add(segmentedControl);
					return searchHolder;
				});
			}
		}
	}
}
