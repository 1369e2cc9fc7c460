/*
 * Hosts the shared LoginOrRegister view, passing two true flags and the "users" module's
 * registration_message, and closes this modal page when the view reports either a login or a
 * cancel.
 */
using System;

using Xamarin.Forms;
using Abundance.Views;
using System.Linq;
using Switch = Xamarin.Forms.Switch;
using Syncfusion.SfMaskedEdit.XForms;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Abundance.Network;
using Xamarin.Forms.Maps;
using Abundance.Pages.Rewards;
using Syncfusion.SfRating.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using FFImageLoading.Forms;
using Settings = Abundance.AppConfig;
using Syncfusion.SfSchedule.XForms;

namespace Abundance.Pages
{
    public class LoginOrRegister : ContentPage
    {
        Models.Module Module;
        public LoginOrRegister()
        {
            Module = AppConfig.Modules.Where(x => x.Slug == "users").First();
            Views.LoginOrRegister view = new Views.LoginOrRegister(true, true, Module.settings["registration_message"]);
            view.UserCancelled += View_UserCancelled;
            view.UserLoggedIn += View_UserLoggedIn;
            Content = view;
        }

        private void View_UserLoggedIn(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the modal is gone.
            Navigation.PopModalAsync();
        }

        private void View_UserCancelled(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
