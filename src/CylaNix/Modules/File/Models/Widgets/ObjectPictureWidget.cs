/*
 * Shows one picture for a record in a widget, with title buttons to take a new picture or delete
 * the current one. RenderTitle wires both buttons and sets the starting state from the record's
 * picture and the create-files and delete-files permissions; Render only returns the image view
 * built in the constructor. Taking a picture checks and requests camera and storage access, then
 * captures a photo. It uploads the photo as a file tied to the record and, on success, swaps the
 * buttons and shows the photo. The stored field holds the File that the delete button removes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using CylaNix;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.File.Models;
using CylaNix.Network;
using CylaNix.Views;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace CylaNix.Modules.File.Models.Widgets
{
	using Task = System.Threading.Tasks.Task;
    
	internal class ObjectPictureWidget : Widget
	{

	    /// <summary>
	    /// Hidden until a picture exists.
	    /// </summary>
	    private FAButton deleteButton;
        /// <summary>
        /// Hidden until RenderTitle finds no picture and the user has create-files.
        /// </summary>
        private FAButton createButton;
        /// <summary>
        /// Starts hidden and showing the placeholder image; images loaded from a URL are cached for
        /// 30 days.
        /// </summary>
        private CachedImage picture;
        /// <summary>
        /// The file currently shown. It is set from the record's picture or from a successful
        /// upload, and the delete button removes it.
        /// </summary>
        private File stored;

        public ObjectPictureWidget()
        {
            this.deleteButton = new FAButton {Text = FontAwesome.Trash,HorizontalOptions = LayoutOptions.End, TextColor = Color.Red, IsVisible = false};
            this.createButton = new FAButton { Text = FontAwesome.Plus, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#007bff"), IsVisible = false};

            this.picture = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 275,
                CacheDuration = TimeSpan.FromDays(30),
                IsVisible = false,
                InvalidateLayoutAfterLoaded = true,
                LoadingPlaceholder = "Placeholder.png",
                Source = "Placeholder.png"
            };
        }

        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            this.createButton.FontSize = this.buttonSize;

            this.createButton.Clicked += async (object s, EventArgs e) =>
            {
                // The new picture is filed under the record's object type and id.
                await this.TakePicture(Object.GetObjectType(), Object.id);
            };

            this.AdditionalTitleItems.Add(this.createButton);

            this.deleteButton.FontSize = this.buttonSize;

            this.deleteButton.Clicked += async (object s, EventArgs e) =>
            {
                if (await this.DisplayConfirm("Delete File", "Are you sure you want to remove this picture?", "Yes", "No"))
                { // user chose yes
                    // The stored picture is deleted on the server too, then the widget resets.
                    this.stored.Delete();
                    this.createButton.IsVisible = true;
                    this.deleteButton.IsVisible = false;
                    this.picture.IsVisible = false;
                    this.picture.Source = null;
                }
            };

            this.AdditionalTitleItems.Add(this.deleteButton);

            // With no picture, the create button needs create-files. An existing picture (id > 0)
            // is shown to all; its delete button needs delete-files.
            if (Object.picture == null && App.Gate.Allows("create-files"))
            {
                this.createButton.IsVisible = true;
            }
            else if (Object.picture != null && Object.picture.id > 0)
            {
                // Reached only for a picture with a positive id; a picture with id 0 or less, like
                // a missing picture for a user without create-files, leaves every control hidden.
                this.stored = Object.picture;
                this.deleteButton.IsVisible = App.Gate.Allows("delete-files");
                this.picture.Source = Object.picture.url;
                this.picture.IsVisible = true;
            }

            return base.RenderTitle(options, @default, Object);
        }
		/// <summary>
		/// The returned view is the same image instance that RenderTitle and TakePicture change, so
		/// their show and hide calls appear in the rendered widget.
		/// </summary>
		public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            return new WidgetContentView(this.picture);
		}
	    private async System.Threading.Tasks.Task TakePicture(string object_type, int object_id)
	    {
	        try
	        {
                // Both statuses are checked first and a request is made only when one is missing.
                // For example, camera granted but storage denied leads to a single request for
                // both.
                var cameraStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                var storageStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

                if (cameraStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted || storageStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage });
                    cameraStatus = results[Plugin.Permissions.Abstractions.Permission.Camera];
                    storageStatus = results[Plugin.Permissions.Abstractions.Permission.Storage];
                }

                // The statuses after any request are checked again; anything other than Granted
                // for either one ends in the Permissions Denied alert.
                if (cameraStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted &&
                    storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                    {
                        this.DisplayAlert("No Camera", "Could not find a camera.", "OK");
                        return;
                    }

                    // The photo is saved as <object_type>_profile/<object_id>.jpg in app storage,
                    // for example client_profile/15.jpg, at medium size and not copied to the
                    // album.
                    var mediaFile = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        Directory = object_type + "_profile",
                        Name = object_id + ".jpg",
                        PhotoSize = PhotoSize.Medium,
                        SaveToAlbum = false
                    });

                    // TakePhotoAsync returns null when the user cancels, and then nothing changes.
                    if (mediaFile != null)
                    {
                        File file = await this.Upload(mediaFile.Path, object_type, object_id);

                        // Only a returned file with a positive id counts as success; otherwise the
                        // buttons and image stay as they were.
                        if (file != null && file.id > 0)
                        {
                            this.stored = file;
                            this.createButton.IsVisible = false;
                            this.deleteButton.IsVisible = true;
                            // The image is read from the local photo file rather than from the
                            // uploaded file's url.
                            this.picture.Source = ImageSource.FromStream(() => mediaFile.GetStream());
                            this.picture.IsVisible = true;
                        }
                    }
                }
                else
                {
                    this.DisplayAlert("Permissions Denied", "Unable to take photos.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the permission calls, the camera or the awaited upload all end
                // here as an alert.
                this.DisplayAlert("Error", ex.Message, "OK");
            }
        }


		/// <summary>
		/// Posts the photo to the file create endpoint on a background task and returns the File
		/// built from the reply. It returns null when the reply body is empty or when the HTTP
		/// error handler runs instead.
		/// </summary>
		public System.Threading.Tasks.Task<File> Upload(string path, string object_type, int object_id)
		{ // start task Upload
			return Task.Run(() =>


				{
					File Picture = null;

					// The _profile suffix is added after encoding, so object type client and id 15
					// give "object_type=client_profile&object_id=15".
					var postData = "object_type=" + WebUtility.UrlEncode(object_type) + "_profile" + "&object_id=" + WebUtility.UrlEncode(object_id.ToString());

				using (var request = new App.Network.FileUploadRequest("/api/v2/crmobjects/file/create",
					postData,
					"file",
					path,
					"image/jpg"))
				{ // using request

					request.DataReceived += (object s, WebRequestResponce d) =>
					{
						if (!string.IsNullOrEmpty(d.Data))
						{
							// The reply body is read as the JSON of a File.
							Picture = (File)JsonConvert.DeserializeObject(d.Data, typeof(File));
						}
					};

					request.HTTPError += (object s, HTTPErrorEventArgs d) =>
					{
						// On an HTTP error Picture stays null, so TakePicture leaves the widget
						// unchanged.
						this.DisplayAlert("Save Failed", "Unable to upload picture.", "ok");
					};

					request.SendRequest();
				} // end using request
				
				return Picture;
				});

		} // end task Upload
	}
}
