/*
 * Contacts sub-list whose base is always built for the "contact" object type, optionally scoped to
 * one parent record.
 */
using System;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.ViewModels.Object;
using Xamarin.Forms;

namespace CylaNix.Modules.Contact.ViewModels
{
    class SubList : CylaNix.ViewModels.Object.SubList
    {
        public SubList(string objectType) : base("contact") { }

        public SubList(string objectType, string parentType, int parentId) : this("contact")
        {
            ParentType = parentType;
            ParentId = parentId;
            // For parentType "company" and parentId 42, the URL is
            // "/api/v2/crmobjects/company/contacts/42".
            URL = $"/api/v2/crmobjects/{ParentType}/contacts/{parentId}";
        }
    }
}
