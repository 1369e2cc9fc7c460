/*
 * Builds the page for writing a review on top of the shared object-creation base page, constructed
 * with "abundance_review". The constructor sets the view model itself, shows a module-coloured
 * spinner and starts the load directly. When the view model raises FinishedLoading and a form came
 * back, it adds a Submit item that validates before saving and routes save errors to an alert and
 * saves to OnObjectSaved. SetupForm then builds the form. Load errors appear as an alert whose
 * title carries the error code.
 */
using System;
using System.Linq;
using CylaNix.Pages.Object;
using Xamarin.Forms;

namespace Abundance.Pages.Reviews
{
    public class NewReview : Create
    {
        public NewReview(Models.Module module) : base("abundance_review")
        {
            ViewModelType = typeof(ViewModels.NewReview);
            ViewModel = new ViewModels.NewReview(module);
            Title = "New Review";
            SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));
            var stack = new StackLayout
            {
                BackgroundColor = Color.FromHex(module.color),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
                    {
                        BackgroundColor = Color.FromHex(module.color),
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex(module.textColor),
                        AnimationType =  Syncfusion.SfBusyIndicator.XForms.AnimationTypes.DoubleCircle,
                        Title = "Loading...",
                        TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Top,
                    }
                }
            };
            Content = stack;
            // Switched off before the load starts, so it is already false whenever SetupForm runs
            // from FinishedLoading.
            createToolbarItems = false;

            BindingContext = ViewModel;

            // The alert is posted to the main thread, so it shows correctly whichever thread
            // raises ErrorLoading. Its title joins "Error: " with e.Code.
            ViewModel.ErrorLoading += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Error: " + e.Code, e.Message, "Ok");
                });
            };

            ViewModel.FinishedLoading += (s, e) =>
            {
                // With no form, no Submit item or save handlers are added, but SetupForm below
                // still runs.
                if (ViewModel.Form != null)
                {
                    // If the form is not null. Create the toolbar items and display the toolbar items
                    
                    // Added once for the loaded object, not on each Submit tap; OnObjectSaved
                    // pops the page.
                    ViewModel.Object.SaveError += (sender, er) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DisplayAlert("Error", er.Message, "Ok");
                        });
                    };
                    ViewModel.Object.Saved += (sender, er) =>
                    {
                        OnObjectSaved();
                    };
                    ToolbarItems.Add(new ToolbarItem
                    {
                        Text = "Submit",
                        Icon = "",
                        Command = new Command(async () =>
                        {
                            // A failed validation shows an alert and leaves the object unsaved;
                            // Save is called only on a valid form.
                            if (ViewModel.Form.Validate())
                            {
                                ViewModel.Object.Save();
                            }
                            else
                            {
                                await DisplayAlert("Error", "Form Validation Failed.", "Ok");
                            }
                        })
                    });
				}
				// Setup the form
				SetupForm();
             };

			// Load the data from the api
			ViewModel.Load();
			// Loaded here already: the base page's first Appearing would load it again and add a
			// second Submit item.
			firstLoad = false;
        }
    }
}
