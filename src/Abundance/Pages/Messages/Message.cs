/*
 * Builds the page for one message and picks its layout from the message's recipient type. An
 * "abundance_user" recipient gets a chat view: the view model's reply list, plus an entry and a
 * button that send a reply and append it to that list. Any other recipient gets a read-only view
 * with an optional picture, the published date and the text inside a scroll view. Title and IsBusy
 * bind to the view model's Title and IsLoading. Colours come from the settings of the module whose
 * slug is "messages". Reply rows get their cell type from MessageReplyDataTemplate, based on each
 * reply's source_type.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Abundance.Models;
using Syncfusion.ListView.XForms;

namespace Abundance.Pages.Messages
{
    public class Message : ContentPage
    {
        Abundance.ViewModels.Message ViewModel;
        SfListView listView;

        public Message(Models.Message message)
        {
            // First throws if no module has the slug "messages", so the page can't be built
            // without that module.
            var Module = AppConfig.Modules.Where(x => x.Slug == "messages").First();

            ViewModel = new ViewModels.Message(message);
            // BindingContext is set before the bindings below so that "Title", "IsLoading" and the
            // CurrentMessage paths resolve against this view model.
            BindingContext = ViewModel;

            SetBinding(TitleProperty, new Binding("Title"));
            SetBinding(IsBusyProperty, new Binding("IsLoading"));

            // The chat layout is used only when the value is exactly "abundance_user". Every other
            // value, null included, falls through to the read-only layout.
            if (ViewModel.CurrentMessage.recipient_type == "abundance_user")
            {
                BackgroundColor = Color.FromHex(Module.settings["chat_page_background_color"]);

                // The list shows the view model's Replies collection itself, so adding to it (as
                // the Reply button does) adds a row. The template selector chooses the cell for
                // each reply.
                listView = new SfListView()
                {
                    AutoFitMode = AutoFitMode.Height,
                    ItemSpacing = new Thickness(0, 0, 0, 1),
                    SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                    ItemsSource = ViewModel.Replies,
                    ItemTemplate = new MessageReplyDataTemplate(),
                };
                // StartAndExpand lets the list take the height left over above the reply bar that
                // is added after it.
                listView.VerticalOptions = LayoutOptions.StartAndExpand;
                listView.SetBinding(SfListView.IsBusyProperty, new Binding("IsLoading"));

                var messageEntry = new Entry
                {
                    Placeholder = "Enter Reply",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex(Module.settings["chat_page_entry_background_color"]),
                    TextColor = Color.FromHex(Module.settings["chat_page_entry_text_color"]),
                };

                var btn = new Button
                {
                    Text = "Reply",
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.FromHex(Module.settings["chat_page_entry_background_color"]),
                    TextColor = Color.FromHex(Module.settings["chat_page_entry_text_color"]),
                };
                // Null or empty text does nothing. If SendReply returns true, the reply is added
                // to the list locally rather than reloaded, the list scrolls to it and the entry
                // is cleared. If it returns false, an alert is shown and the typed text stays in
                // the entry so the user can retry.
                btn.Clicked += async (s, e) =>
                {
                    if (! string.IsNullOrEmpty(messageEntry.Text))
                    {
                        if(await ViewModel.SendReply(messageEntry.Text))
                        {
                            // The local copy gets source_type "abundance_user", so the template
                            // selector gives it the abundance-user cell rather than the "user"
                            // one. Its created_at is in UTC.
                            ViewModel.Replies.Add(new MessageReply()
                            {
                                source_id = AppConfig.CurrentUser.id,
                                source_type = "abundance_user",
                                message_id = ViewModel.CurrentMessage.id,
                                message = messageEntry.Text,
                                created_at = System.DateTime.UtcNow
                            });
                            // Count - 1 is the index of the row just added. For example, after the
                            // add makes 4 replies, it scrolls to row 3. The false argument means
                            // the scroll is not animated.
                            listView.LayoutManager.ScrollToRowIndex(ViewModel.Replies.Count - 1, false);
                            messageEntry.Text = "";
                        }
                        else
                        {
                            await DisplayAlert("Send Failed!", "Unable to send reply, please try again", "Ok");
                        }
                    }
                };

                // Thickness(5, 2) gives 5 units of margin left and right and 2 units top and
                // bottom.
                var mainLayout = new StackLayout() { Margin = new Thickness(5, 2) };
                mainLayout.Padding = 0;
                mainLayout.Spacing = 0;
                mainLayout.Children.Add(listView);
                
                // The bottom bar lays out horizontally: the entry fills the width and the button
                // sits at the end.
                mainLayout.Children.Add(new StackLayout
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex(Module.settings["chat_page_entry_background_color"]),
                    Children =
                    {
                        messageEntry,
                        btn,
                    },
                });

                Content = mainLayout;
                // Subscribed to this shared event only while shown, so closed pages are not kept
                // alive and do not reload their replies.
                Appearing += (s, e) => AppConfig.ReloadMessages += Reload_Replies;
                Disappearing += (s, e) => AppConfig.ReloadMessages -= Reload_Replies;
                // Whenever the view model reports that loading has finished, the list jumps to its
                // last reply, so the newest message is in view.
                ViewModel.FinishedLoading += (s, e) =>
                {
                    listView.LayoutManager.ScrollToRowIndex(ViewModel.Replies.Count - 1, false);
                };
            }
            else
            {
                BackgroundColor = Color.FromHex(Module.settings["message_page_background_color"]);
                StackLayout stackLayout = new StackLayout() { Margin = new Thickness(0) };
                stackLayout.Padding = 0;
                stackLayout.Spacing = 0;

                // The picture is optional. The -20 top margin pulls the 200-high image up over the
                // space above it, and AspectFill crops the image to fill that box.
                if (ViewModel.CurrentMessage.picture != null)
                    stackLayout.Children.Add(new FFImageLoading.Forms.CachedImage { HeightRequest = 200, Source = ViewModel.CurrentMessage.picture.url, Aspect = Aspect.AspectFill, Margin = new Thickness(0, -20, 0, 0) });

                var publishedAtLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 5),
                    FontSize = 12,
                    FontAttributes = FontAttributes.Italic,
                    TextColor = Color.FromHex(Module.settings["message_page_text_color"]),
                };
                // Both labels bind through the CurrentMessage path on the view model instead of
                // copying the values once.
                publishedAtLabel.SetBinding(Label.TextProperty, new Binding("CurrentMessage.published_at_text"));
                stackLayout.Children.Add(publishedAtLabel);

                var messageLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(10, 5),
                    FontSize = 14,
                    TextColor = Color.FromHex(Module.settings["message_page_text_color"])
                };
                messageLabel.SetBinding(Label.TextProperty, new Binding("CurrentMessage.message"));
                stackLayout.Children.Add(messageLabel);

                // The ScrollView lets long message text scroll beyond the screen height.
                Content = new ScrollView
                {
                    Content = stackLayout
                };
            }
        }

        /// <summary>
        /// Handler for AppConfig.ReloadMessages. It only runs while the page is subscribed, between
        /// Appearing and Disappearing, and it passes the work to ViewModel.LoadReplies.
        /// </summary>
        void Reload_Replies(object sender, EventArgs e)
        {
            ViewModel.LoadReplies();
        }
    }

    class MessageReplyDataTemplate : DataTemplateSelector
    {
        private readonly DataTemplate userMessageDataTemplate;
        private readonly DataTemplate abundanceUserMessageDataTemplate;

        /// <summary>
        /// Both templates are created once and the same instances are returned for every item, so
        /// the list only ever sees these two templates.
        /// </summary>
        public MessageReplyDataTemplate()
        {
            this.userMessageDataTemplate = new DataTemplate(typeof(Cells.MessageUserReplyListItem));
            this.abundanceUserMessageDataTemplate = new DataTemplate(typeof(Cells.MessageAbundanceUserReplyListItem));
        }

        /// <summary>
        /// An item that is not a MessageReply gets no template. A source_type of exactly "user"
        /// gets the user cell. Anything else, including "abundance_user" and null, gets the
        /// abundance-user cell.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            MessageReply message = item as MessageReply;
            if (message == null)
                return null;

            if (message.source_type == "user")
                return this.userMessageDataTemplate;
            else
                return this.abundanceUserMessageDataTemplate;
        }
    }
}
