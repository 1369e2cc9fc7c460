/*
 * Saves a lead by posting form-encoded fields to the leads save endpoint on a background thread,
 * then reports the outcome through OnSaved or OnSaveError.
 */
using System;
using System.Collections.Generic;
using Abundance.Network;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using System.Net;

namespace Abundance.Models
{
    class Lead : CylaNix.Modules.Lead.Models.Lead
    {
        /// <summary>
        /// Being async void, callers cannot await it. Fields come from every public property with a
        /// non-null value except reserved names, plus each meta entry, then the user token, all
        /// joined with &amp;; e.g. properties a=1 and b="x y" with meta {k: v} give
        /// a=1&amp;b=x+y&amp;k=v&amp;user-token=T.
        /// </summary>
        public override async void Save()
        {
            List<String> reservedProperties = new List<String>{"meta", "created_by", "object_type", "status_name", "_meta", "created_at", "updated_at", "deleted_at"};
            // Title is sent only for task objects and is reserved for every other type.
            if (this.ObjectType != "task")
            {
                reservedProperties.Add("title");
            }
            var properties = from p in this.GetType().GetProperties()
                             where p.GetValue(this) != null && !reservedProperties.Contains(p.Name)
                             select p.Name + "=" + WebUtility.UrlEncode(p.GetValue(this).ToString());

            var arguments = properties.ToList();


            if (this.meta != null)
            {
                // Meta values are URL-encoded but their keys are not.
                foreach (var key in this.meta.Keys)
                {
                    arguments.Add(key + "=" + WebUtility.UrlEncode(this.meta[key]));
                }
            }
            arguments.Add("user-token=" + AppConfig.UserToken);

            bool failed = false;
            try
            {
                await Task.Run(() => {
                    using (var postRequest = new PostRequest("/api/v2/mobile/abundance/leads/save", string.Join("&", arguments.ToArray())))
                    {
                        // HTTPError sets failed, so OnSaved is skipped after the await; exceptions
                        // thrown by the request reach the catch and are reported with their
                        // message.
                        postRequest.HTTPError += (s, e) => { failed = true; this.OnSaveError(e); };
                        postRequest.SendRequest();
                    }
                });
            
                if (!failed)
                    this.OnSaved();
            }catch(Exception e)
            {
                this.OnSaveError(new CylaNix.Network.HTTPErrorEventArgs { Message = e.Message });
            }
        }
    }
}
