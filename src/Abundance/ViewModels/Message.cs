/*
 * Backs a single message screen by holding the message model, marking it read on the server and
 * building a reply thread in Replies. The constructor starts MarkMessageRead and, for messages
 * addressed to an abundance_user recipient, LoadReplies. Both are async void, so they run without
 * being awaited and may overlap, and each brackets its work with OnBeginLoading and
 * OnFinishedLoading. SendReply posts a reply against the same message uuid but does not add it to
 * Replies; LoadReplies has to run again to show it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Abundance.Models;
using Abundance.Network;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json;

namespace Abundance.ViewModels
{
    using PostRequest = Abundance.Network.PostRequest;
    public class Message : Base
    {
        private Abundance.Models.Message currentMessage;
        public Abundance.Models.Message CurrentMessage
        {
            get
            {
                return currentMessage;
            }
            set
            {
                currentMessage = value;
            }
        }

        /// <summary>
        /// After LoadReplies, the first entry is the message itself, followed by the server's
        /// replies in the order they were returned.
        /// </summary>
        public ObservableCollection<MessageReply> Replies = new ObservableCollection<MessageReply>();

        public Message(Abundance.Models.Message message)
        {
            this.CurrentMessage = message;
            Title = message.title;
            if (!CurrentMessage.is_read)
            {
                MarkMessageRead();
            }

            // Any other recipient type leaves Replies empty.
            if (CurrentMessage.recipient_type == "abundance_user")
            {
                LoadReplies();
            }
        }

        public async void LoadReplies()
        {
            OnBeginLoading();
            // Starts empty, so a failed request or an empty body still leaves the thread with just
            // the original message.
            List<MessageReply> messages = new List<MessageReply>();

            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                // The uuid goes in the path and the token in the body. The list is read after the
                // await, so replies only show if DataReceived fires before SendRequest returns.
                using (PostRequest webReq = new PostRequest("/api/v2/mobile/abundance/messages/replies/" + CurrentMessage.uuid, reqParameters, false))
                {
                    webReq.DataReceived += delegate (object s, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            
                            messages = (List<MessageReply>)JsonConvert.DeserializeObject(e.Data, typeof(List<MessageReply>));
                        }
                    };

                    webReq.SendRequest();
                }
            });

            // Clearing first lets LoadReplies be called again, for example after SendReply,
            // without doubling the entries.
            Replies.Clear();

            // The original message is recast as a reply so the thread starts with it; a message
            // with two replies on the server yields three entries.
            Replies.Add(new MessageReply()
            {
                source_id = CurrentMessage.created_by,
                source_type = "user",
                message_id = CurrentMessage.id,
                message = CurrentMessage.message,
                created_at = CurrentMessage.created_at
            });

            foreach (MessageReply message in messages)
            {
                Replies.Add(message);
            }

            OnFinishedLoading();
        }

        private async void MarkMessageRead()
        {
            OnBeginLoading();

            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                using (PostRequest webReq = new PostRequest("/api/v2/mobile/abundance/messages/mark-read/" + CurrentMessage.uuid, reqParameters, false))
                {
                    // Any response counts as success: is_read is set and the current user reloaded
                    // without the body being looked at.
                    webReq.DataReceived += async delegate (object s, WebRequestResponce e)
                    {
                        CurrentMessage.is_read = true;
                        await AppConfig.CurrentUser.Refresh();
                    };


                    webReq.SendRequest();
                }
            });

            OnFinishedLoading();
        }

        /// <summary>
        /// Returns true only when the server sent a response. The text is URL encoded.
        /// </summary>
        internal async Task<bool> SendReply(string text)
        {
            bool sent = false;

            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                // For example, the text "a&b" is sent as a%26b, so its ampersand does not start a
                // new form parameter; spaces become '+'.
                reqParameters += "&message=" + WebUtility.UrlEncode(text);
                using (PostRequest webReq = new PostRequest("/api/v2/mobile/abundance/messages/reply/" + CurrentMessage.uuid, reqParameters, false))
                {
                    webReq.DataReceived += delegate (object s, WebRequestResponce e)
                    {
                        // Set inside the worker; the await before the return makes the change
                        // visible to the caller.
                        sent = true;
                    };

                    webReq.SendRequest();
                }
            });
            return sent;

        }
    }
}
