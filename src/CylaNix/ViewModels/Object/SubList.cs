/*
 * List view model limited to the children of one parent record. Its BeginLoading handler writes
 * the parent ID and type into the Arguments that List adds to each query.
 */
using System;
using System.Collections.Generic;
using CylaNix.App;
using CylaNix.App.Network;
using CylaNix.Interfaces.ViewModels;
using CylaNix.Models;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.Objects;
using CylaNix.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CylaNix.ViewModels.Object
{
    public class SubList : List
    {
        public int ParentId { get; set; }
        public string ParentType { get; set; }

        public SubList(string objectType) : base(objectType)
        {
            // Both constructors pass through this one, so every instance gets the handler.
            BeginLoading += SubList_BeginLoading;
        }

        public SubList(string objectType, string parentType, int parentId) : this(objectType)
        {
            ParentType = parentType;
            ParentId = parentId;
        }

        /// <summary>
        /// Existing keys are overwritten because SortedList.Add throws on a duplicate key. A
        /// ParentId of 0 or an empty ParentType leaves any earlier value in place.
        /// </summary>
        protected virtual void SubList_BeginLoading(object sender, EventArgs e)
        {
            if(ParentId > 0)
            {
                if (Arguments.ContainsKey("parent_id"))
                    Arguments["parent_id"] = ParentId.ToString();
                else
                    Arguments.Add("parent_id", ParentId.ToString());
            }

            if (!string.IsNullOrEmpty(ParentType))
            {
                if (Arguments.ContainsKey("parent_type"))
                    Arguments["parent_type"] = ParentType;
                else
                    Arguments.Add("parent_type", ParentType);
            }

        }
    }
}
