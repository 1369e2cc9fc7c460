/*
 * Renders one object as a bordered card: a status badge above the title on the left, and a chevron
 * on the right. Title and status text come from bindings. When the BindingContext changes, the
 * badge is hidden or shown depending on the model's status.
 */
using System;
using Xamarin.Forms;

namespace CylaNix.Views.Object
{
    /// <summary>
    /// Fields are protected so derived list items can restyle or rearrange the same controls.
    /// </summary>
    class ListItem : ContentView
    {
        protected Label Title;
        protected Label current_status;
        protected Frame current_status_frame;
        protected FALabel arrow;

        public ListItem()
        {
            Title = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = App.Runtime.Branding.PrimaryColor,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            current_status = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.NoWrap,
            };

            current_status_frame = new Frame
            {
                BackgroundColor = Color.LightSteelBlue,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HasShadow = false,
                Margin = 0,
                Padding = new Thickness(1.25),
            };

            arrow = new FALabel
            {
                Text = FontAwesome.ChevronRight,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = App.Runtime.Branding.SecondaryColor,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            };


            Title.SetBinding(Label.TextProperty, "title");
            current_status.SetBinding(Label.TextProperty, "status_name");
            // The badge frame wraps only the status label, so hiding the frame hides both the
            // label and its background.
            current_status_frame.Content = current_status;

            Content = new Frame
            {
                Margin = new Thickness(2.5),
                Padding = new Thickness(5),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.LightGray,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.White,
                    Children = {
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            current_status_frame,  Title
                        }
                    },
                arrow
            }
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // IsSubclassOf is false for Model itself and for unrelated types. In those cases the
            // badge keeps its previous visibility.
            if (BindingContext != null && BindingContext.GetType().IsSubclassOf(typeof(Models.Objects.Model)))
            {
                var Model = (Models.Objects.Model)BindingContext;
                // The visibility change is queued onto the main thread, so it runs after this
                // method returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Either condition hides the badge. For example, status 0 with status_name
                    // "Open" still hides it, while status 3 with status_name "Open" shows it.
                    if(Model.status_name == "None" || Model.status == 0)
                        current_status_frame.IsVisible = false;
                    else
                        current_status_frame.IsVisible = true; 
                });
            }
        }
    }
}
