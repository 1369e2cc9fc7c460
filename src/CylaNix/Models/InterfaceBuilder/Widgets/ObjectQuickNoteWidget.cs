/*
 * Widget with title and note fields that posts a note activity for the object it is rendered for.
 * The constructor builds the controls once, and each Render wires the save button to the current
 * object and wraps the controls in a new layout. Saving sends a form-encoded POST to the object
 * type's activity url and reports the result through alerts. Both fields are cleared on success.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Syncfusion.XForms.MaskedEdit;
using CylaNix.Models.Objects;
using CylaNix.Network;
using CylaNix.Views;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
	internal class ObjectQuicknoteWidget : Widget
	{
		SfMaskedEdit title;
		SfMaskedEdit note;
		FAButton save;
		EventHandler saveClicked;

		protected string object_type;
		public string ObjectType
		{
			get { return object_type; }
		}

		public ObjectQuicknoteWidget() : base()
		{
			// An empty simple mask leaves the field as free text.
			title = new SfMaskedEdit
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BorderColor = Color.Transparent,
				ErrorBorderColor = Color.Transparent,
				ValidationMode = InputValidationMode.LostFocus,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				WatermarkFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Watermark = "Type Here...",
				MaskType = MaskType.Simple,
				Mask = string.Empty
			};

			note = new SfMaskedEdit
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BorderColor = Color.Transparent,
				ErrorBorderColor = Color.Transparent,
				ValidationMode = InputValidationMode.LostFocus,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				WatermarkFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Watermark = "Type Here...",
				MaskType = MaskType.Simple,
				Mask = string.Empty
			};

			save = new FAButton
			{
				Text = "  " + FontAwesome.Save + " Save  ",
				TextColor = Color.FromHex("#FFFFFF"),
				BackgroundColor = Color.FromHex(App.Settings.PrimaryColor),
				HorizontalOptions = LayoutOptions.End
			};

			this.canModifyTitle = false;
			// Indexer assignment overwrites any existing entry instead of throwing on a duplicate
			// key.
			defaults["capability"] = "create-activity";
		}

		public override WidgetContentView Render(SortedList<string, string> options, Model Object)
		{
			if (string.IsNullOrEmpty(object_type))
			{
				Label l = new Label
				{
					Text = "Object Type not set",
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center
				};
				l.HorizontalOptions = LayoutOptions.CenterAndExpand;
				return new WidgetContentView(l);
			}

			// The handler of an earlier Render is taken off first, so one click saves once.
			save.Clicked -= saveClicked;
			saveClicked = async (sender, e) =>
			{
				// Either field alone is enough; only both empty is refused.
				if (String.IsNullOrEmpty((String)title.Value) && String.IsNullOrEmpty((String)note.Value))
				{
					this.DisplayAlert("Error", "Please enter a message.", "Ok");
					return;
				}
				(sender as Button).IsEnabled = false;
				// The button stays disabled until the request ends.
				await SaveNote(Object);
				(sender as Button).IsEnabled = true;
			};
			save.Clicked += saveClicked;

			StackLayout layout = new StackLayout
			{
				Margin = new Thickness(5),
				Children =
				{
					new Label
					{
						Text = "Title",
						TextColor = Color.Black,
						HorizontalOptions = LayoutOptions.StartAndExpand
					},
					title,
					new Label
					{
						Text = "Note",
						TextColor = Color.Black,
						HorizontalOptions = LayoutOptions.StartAndExpand
					},
					note,
					save
				}
			};

			return new WidgetContentView(layout);
		}

		protected async Task SaveNote(Model Object)
		{
			try
			{
				// The request runs on a pool thread, and the field values are read there.
				await Task.Run(() => {
					// submit note
					string postdata = "assigned_to=0&title=" + WebUtility.UrlEncode((String)title.Value) + "&type=note&activity_type[note]=" + WebUtility.UrlEncode((String)note.Value) + "&object_type=" + object_type + "&object_id=" + Object.id;
					using (App.Network.PostRequest c = new App.Network.PostRequest(App.Runtime.Objects.GetRegisteredObject(object_type).urls["api-activity"], postdata, false))
					{
						c.DataReceived += (s, e) =>
						{
							this.DisplayAlert("", "Note Saved!", "Ok");
							Device.BeginInvokeOnMainThread(() =>
							{
								// The fields are on-screen controls, so they are cleared on the
								// main thread.
								title.Value = "";
								note.Value = "";
							});
						};

						c.HTTPError += (s, e) =>
						{
							this.DisplayAlert("Error", "Error Saving Note!", "Ok");
						};

						c.SendRequest();
					}
				});
			}
			catch (Exception e)
			{
				// Exceptions thrown inside Task.Run resurface at the await and end here, shown
				// with their message.
				DisplayAlert("Error", e.Message, "Ok");
			}
		}
	}
}
