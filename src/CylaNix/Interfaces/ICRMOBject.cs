/*
 * Contract for a record with an id, parent id, owner, status, milestone, creator, title,
 * timestamps and string key/value metadata. It raises Loaded, Saved and Deleted events. It exposes
 * text forms of its timestamps and names for its status and milestone. Refresh takes an optional
 * updated object and a flag that can suppress the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CylaNix.Interfaces
{
    public interface ICRMObject
    {
        event EventHandler Loaded;
        event EventHandler Saved;
        event EventHandler Deleted;

        Int32 id { get; set; }
        Int32 parent_id { get; set; }
        Int32 owner { get; set; }
        Int32 status { get; set; }
        Int32 milestone { get; set; }
        Int32 created_by { get; set; }
        String title { get; set; }
        String GetObjectType();
        String status_name { get; }
        String milestone_name { get; }
        DateTime created_at { get; set; }
        DateTime updated_at { get; set; }
        DateTime? deleted_at { get; set; }
        String created_at_text { get; }
        String updated_at_text { get; }
        String deleted_at_text { get; }
        SortedList<String, String> meta { get; set; }
        void Refresh(ICRMObject updated = null, Boolean fireEvent = true);
        void Save();
        void Delete();
    }

}
