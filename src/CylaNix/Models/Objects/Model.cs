using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CylaNix.Interfaces;
using CylaNix.Network;

namespace CylaNix.Models.Objects
{
    /// <summary>
    /// Base of every CRM record. Server items deserialise straight into its subclasses, and each
    /// subclass sets ObjectType (the object's slug) in its constructor.
    /// </summary>
    public class Model : ICRMObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Loaded;
        public event EventHandler Saved;
        public event EventHandler<HTTPErrorEventArgs> SaveError;
        public event EventHandler Deleted;
        public event EventHandler Refreshed;

        public int id { get; set; }
        public int parent_id { get; set; }
        public string parent_type { get; set; }
        public string parent_title { get; set; }
        public int owner { get; set; }
        public int status { get; set; }
        public int milestone { get; set; }
        public int created_by { get; set; }
        public string title { get; set; }
        public string status_name { get; set; }
        public string milestone_name { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public DateTime? deleted_at { get; set; }
        public SortedList<string, string> meta { get; set; }
        public CylaNix.Modules.File.Models.File picture { get; set; }

        /// <summary>
        /// The dates in device local time, as short date plus long time.
        /// </summary>
        public string created_at_text
        {
            get { return created_at.ToLocalTime().ToString("d") + " " + created_at.ToLocalTime().ToString("T"); }
        }

        public string updated_at_text
        {
            get { return updated_at.ToLocalTime().ToString("d") + " " + updated_at.ToLocalTime().ToString("T"); }
        }

        public string deleted_at_text
        {
            get { return deleted_at.HasValue ? deleted_at.Value.ToLocalTime().ToString("d") + " " + deleted_at.Value.ToLocalTime().ToString("T") : ""; }
        }

        [JsonIgnore]
        public string ObjectType { get; set; }

        public Model()
        {
        }

        public string GetObjectType()
        {
            return ObjectType;
        }

        /// <summary>
        /// Fetches the record of modelType's object type by id. Blocks a worker thread while the
        /// request runs; an HTTP error is thrown with the server's message.
        /// </summary>
        public static async Task<Model> Load(Type modelType, int id)
        {
            string objectType = Create(modelType).GetObjectType();
            string Result = "";
            HTTPErrorEventArgs Error = null;

            await Task.Run(() =>
            {
                using (App.Network.PostRequest r = new App.Network.PostRequest("/api/v2/crmobjects/" + objectType + "/view/" + id, "populate_meta=1"))
                {
                    r.DataReceived += (object s, WebRequestResponce d) =>
                    {
                        Result = d.Data;
                    };

                    r.HTTPError += (object s, HTTPErrorEventArgs e) =>
                    {
                        Error = e;
                    };

                    r.SendRequest();
                }
            });

            if (Error != null)
                throw new Exception(Error.Message);

            return (Model)JsonConvert.DeserializeObject(Result, modelType);
        }

        /// <summary>
        /// A new blank record of modelType; nothing is sent.
        /// </summary>
        public static Model Create(Type modelType)
        {
            return (Model)Activator.CreateInstance(modelType);
        }

        /// <summary>
        /// Sends every non-null public property (title only for tasks) and the meta entries as a
        /// form, then takes the saved record's values and raises Saved, or SaveError.
        /// </summary>
        public virtual async void Save()
        {
            List<string> reservedProperties = new List<string> { "meta", "created_by", "object_type", "status_name", "_meta", "created_at", "updated_at", "deleted_at" };
            if (ObjectType != "task")
            {
                reservedProperties.Add("title");
            }

            List<string> args = GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0 && !reservedProperties.Contains(p.Name) && p.GetValue(this) != null)
                .Select(p => p.Name + "=" + WebUtility.UrlEncode(p.GetValue(this).ToString())).ToList();

            if (meta != null)
            {
                foreach (string key in meta.Keys)
                {
                    args.Add(key + "=" + WebUtility.UrlEncode(meta[key]));
                }
            }

            string Result = "";
            HTTPErrorEventArgs Error = null;

            await Task.Run(() =>
            {
                using (App.Network.PostRequest r = new App.Network.PostRequest("/api/v2/crmobjects/" + ObjectType + "/save", string.Join("&", args)))
                {
                    r.DataReceived += (object s, WebRequestResponce d) =>
                    {
                        Result = d.Data;
                    };

                    r.HTTPError += (object s, HTTPErrorEventArgs e) =>
                    {
                        Error = e;
                    };

                    r.SendRequest();
                }
            });

            if (Error != null)
            {
                OnSaveError(Error);
                return;
            }

            if (!string.IsNullOrEmpty(Result))
            {
                Refresh((Model)JsonConvert.DeserializeObject(Result, GetType()));
            }

            OnSaved();
        }

        /// <summary>
        /// Deletes the record on the server and raises Deleted; on an error nothing is raised.
        /// </summary>
        public async void Delete()
        {
            HTTPErrorEventArgs Error = null;

            await Task.Run(() =>
            {
                using (App.Network.DeleteRequest r = new App.Network.DeleteRequest("/api/v2/crmobjects/" + ObjectType + "/delete", "id=" + id))
                {
                    r.HTTPError += (object s, HTTPErrorEventArgs e) =>
                    {
                        Error = e;
                    };

                    r.SendRequest();
                }
            });

            if (Error == null)
            {
                Deleted?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Takes the values of updated, or of the record reloaded from the server when updated is
        /// null, and raises Refreshed.
        /// </summary>
        public void Refresh(ICRMObject updated = null, bool fireEvent = true)
        {
            Model source = updated as Model;
            if (source == null)
            {
                source = Task.Run(async () => { return await Load(GetType(), id); }).Result;
            }

            foreach (PropertyInfo p in source.GetType().GetProperties())
            {
                PropertyInfo target = GetType().GetProperty(p.Name);
                if (target != null && target.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0 && target.PropertyType.IsAssignableFrom(p.PropertyType))
                {
                    target.SetValue(this, p.GetValue(source));
                }
            }

            OnPropertyChanged(null);

            if (fireEvent)
            {
                Refreshed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Copies this record's values into target, so a page showing target updates without a
        /// reload.
        /// </summary>
        public void Clone(Model target)
        {
            target.Refresh(this);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void OnSaved()
        {
            Saved?.Invoke(this, new EventArgs());
        }

        protected void OnSaveError(HTTPErrorEventArgs e)
        {
            SaveError?.Invoke(this, e);
        }
    }
}
