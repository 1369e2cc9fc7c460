/*
 * Lists the files attached to one parent record: the three-argument constructor stores the
 * parent's type and id, and each load rebuilds the filters so that object_type and object_id must
 * equal them.
 */
using System;
using CylaNix.Models;
using CylaNix.ViewModels.Object;

namespace CylaNix.Modules.File.ViewModels
{
    class SubList : CylaNix.ViewModels.Object.SubList
    {
        public SubList (string objectType) : base ("file") { }

        public SubList (string objectType, string parentType, int parentId) : this("file")
        {
            ParentType = parentType;
            ParentId = parentId;
        }

        protected override void SubList_BeginLoading (object sender, EventArgs e)
        {
            // Clearing first means each load runs with exactly these two filters instead of adding
            // copies on every reload.
            Filters.Clear ();
            Filters.Add (new Filter { property = "object_type", @operator = "equal", value = new string[] { ParentType } });
            Filters.Add (new Filter { property = "object_id", @operator = "equal", value = new string[] { ParentId.ToString () } });
        }
    }
}
