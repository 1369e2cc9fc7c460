/*
 * Builds the create-referral page on top of the shared object-creation base page. The base is
 * constructed with "lead", and SetupPage supplies the view model type; the constructor then hands
 * the referral module to that view model and shows a busy spinner in the module's colours.
 * SetupForm replaces the toolbar with one Submit item that validates the form before saving, shows
 * save errors as an alert and passes a successful save to OnObjectSaved.
 */
using System;
using CylaNix.Pages.Object;
using Xamarin.Forms;

namespace Abundance.Pages.Referrals
{
    public class NewReferral : Create
    {
        public NewReferral(Models.Module module) : base("lead")
        {
            (ViewModel as ViewModels.NewReferral).ReferralModule = module;
            SetBinding(BackgroundColorProperty, new Binding("BackgroundColor"));
			SetReferralLoadingContent();
        }

		protected override void SetupPage()
		{
			ViewModelType = typeof(ViewModels.NewReferral);
		}

		protected void SetReferralLoadingContent()
		{
			var stack = new StackLayout
			{
				BackgroundColor = Color.FromHex((ViewModel as ViewModels.NewReferral).ReferralModule.color),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator
					{
						BackgroundColor = Color.FromHex((ViewModel as ViewModels.NewReferral).ReferralModule.color),
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.FromHex((ViewModel as ViewModels.NewReferral).ReferralModule.textColor),
						AnimationType =  Syncfusion.SfBusyIndicator.XForms.AnimationTypes.DoubleCircle,
						Title = "Loading...",
						TitlePlacement = Syncfusion.SfBusyIndicator.XForms.TitlePlacement.Top,
					}
				}
			};
			Content = stack;
		}

		protected override void SetupForm()
		{
			this.ToolbarItems.Clear();
			// Added once for each loaded object, not on each Submit tap; OnObjectSaved pops the page.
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
			createToolbarItems = false;
			base.SetupForm();
		}
	}
}
