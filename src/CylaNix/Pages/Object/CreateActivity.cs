/*
 * Shows a form that adds a note activity to an existing object, with a title, note text and an
 * optional assignee picked from the app's user list. Save needs a title or a note. It then swaps
 * in a saving indicator and posts a form-encoded body to the object type's "api-activity" URL on a
 * background task. A response closes the page as a modal. An HTTP error or exception puts the form
 * back and shows the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CylaNix.Models;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;

namespace CylaNix.Pages.Object
{
    public class CreateActivity : ContentPage
    {
        SfMaskedEdit title;
        Editor note;
        Button save, cancel;
        Picker ValuePicker;
        /// <summary>
        /// Fetched once in the constructor; both the picker entries and the assignee lookup in
        /// SaveNote come from this sequence.
        /// </summary>
        IEnumerable<User> users;

        string objectType;
        int objectId;

        public CreateActivity(string type, int id)
        {
            this.title = new SfMaskedEdit
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.Transparent,
                ErrorBorderColor = Color.Transparent,
                ValidationMode = InputValidationMode.LostFocus,

                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                WatermarkFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Watermark = "Type Here...",

                MaskType = MaskType.RegEx,
                Mask = string.Empty
            };

            this.note = new Editor()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            this.ValuePicker = new Picker() { HorizontalOptions = LayoutOptions.EndAndExpand };

            this.objectType = type;
            this.objectId = id;

            this.users = App.Runtime.Users.GetUsers();

            // Index 0 is always "None", so each user's entry sits one place after its position in
            // users.
            ValuePicker.Items.Add("None");
            foreach (var user in users)
            {
                ValuePicker.Items.Add(user.display_name);
            }

            save = new Button()
            {
                Text = "Save",
                TextColor = Color.FromHex("#FFFFFF"),
                BackgroundColor = Color.FromHex(App.Settings.PrimaryColor)
            };
            save.Clicked += (sender, e) =>
            {
                // The save is rejected only when both title and note are empty; either one alone
                // is enough.
                if (string.IsNullOrEmpty(title.Value as string) && string.IsNullOrEmpty(note.Text))
                {
                    DisplayAlert("Error", "Please enter a message.", "Ok");
                    return;
                }
                else
                {
                    // The saving indicator replaces the buttons, so Save can't be tapped again
                    // while the note is posted.
                    SetSavingContent();
                    // SaveNote is async void, so this handler returns at once and errors are
                    // handled inside SaveNote.
                    SaveNote();
                }
            };

            cancel = new Button()
            {
                Text = "Cancel",
                TextColor = Color.FromHex("#FFFFFF"),
                BackgroundColor = Color.FromHex(App.Settings.SecondaryColor)
            };
            cancel.Clicked += (sender, e) =>
            {
                // Closes the page as a modal, the same way a successful save closes it.
                Navigation.PopModalAsync(true);
            };

            SetContent();
        }

        /// <summary>
        /// The model's object type and id become the target the activity is posted against.
        /// </summary>
        public CreateActivity(Models.Objects.Model Object) : this(Object.GetObjectType(), Object.id)
        {

        }

        /// <summary>
        /// Also used to restore the form after a failed save. The controls are the same instances,
        /// so entered text and the chosen assignee are still there.
        /// </summary>
        protected void SetContent()
        {
            var layout = new StackLayout();
            layout.Padding = 20;
            layout.Children.Add(new Label()
            {
                Text = "Add Note",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#189DFF")
            });

            layout.Children.Add(new Label() { Text = "Title", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand });
            layout.Children.Add(title);


            layout.Children.Add(new Label() { Text = "Note", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand });
            layout.Children.Add(note);

            layout.Children.Add(new Label() { Text = "Assign To", TextColor = Color.Black, HorizontalOptions = LayoutOptions.StartAndExpand });
            layout.Children.Add(ValuePicker);

            layout.Children.Add(save);
            layout.Children.Add(cancel);

            Content = layout;
        }

        protected void SetSavingContent()
        {
            var layout = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand };

            var indicator = new SfBusyIndicator();
            indicator.VerticalOptions = LayoutOptions.Center;
            indicator.AnimationType = AnimationTypes.Gear;
            indicator.Title = "Saving...";
            indicator.TitlePlacement = TitlePlacement.Bottom;
            layout.Children.Add(indicator);

            Content = layout;
        }

        async void SaveNote()
        {
            try
            {
                // The body runs on a thread-pool task; an exception thrown inside it surfaces at
                // this await and lands in the catch below.
                await Task.Run(() =>
                {
                    // 0 is sent when there is no assignee, either because nothing is selected
                    // (index -1) or because "None" is selected.
                    int assigned = 0;
                    if (ValuePicker.SelectedIndex >= 0)
                    {
                        var user = ValuePicker.Items[ValuePicker.SelectedIndex];
                        if (user != "None")
                        {
                            // Matches by display name, so with duplicate names the first user in
                            // the sequence wins; if no user matches, First throws and the catch
                            // below handles it.
                            assigned =
                                users
                                    .Where(x => x.display_name == user)
                                    .First().id;
                        }
                    }

                    // Only title and note are URL-encoded. Example: assignee 7, title "Call back",
                    // note "Hi", type "task", id 12 give
                    // "assigned_to=7&title=Call+back&type=note&activity_type[note]=Hi&object_type=task&object_id=12".
                    var body = "assigned_to=" + assigned +
                        "&title=" + WebUtility.UrlEncode((string)title.Value) +
                        "&type=note" +
                        "&activity_type[note]=" + WebUtility.UrlEncode(note.Text) +

                        "&object_type=" + objectType +
                        "&object_id=" + objectId;



                    // The target URL is looked up under "api-activity" in the urls of the object
                    // registered for objectType.
                    using (var request = new App.Network.PostRequest(App.Runtime.Objects.GetRegisteredObject(objectType).urls["api-activity"], body, false))
                    {

                        // On an HTTP error the form is put back on the main thread, so the user
                        // can retry after the alert.
                        request.HTTPError += (s, e) => Device.BeginInvokeOnMainThread(async () => { SetContent(); await DisplayAlert("Error", e.Message, "Ok"); });
                        request.DataReceived += (s, e) =>
                        {
                                // Any received data closes the modal on the main thread; the
                                // response content itself is not read.
                                Device.BeginInvokeOnMainThread(async () => { await Navigation.PopModalAsync(true); });
                        };
                        request.SendRequest();
                    }
                });
            }
            catch (Exception e)
            {
                // The form is restored before the alert, so the user can edit and save again.
                SetContent();
                await DisplayAlert("Error", e.Message, "Ok");
            }
        }
    }
}
