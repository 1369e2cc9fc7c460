/*
 * List widget that shows the tasks attached to the record on screen. RenderTitle adds a create
 * button when the user may create tasks. Render points the list at tasks whose parent is that
 * record, then limits it to the current user's tasks through the SubList view model.
 */
using System;
using System.Collections.Generic;
using CylaNix.App;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using CylaNix.Modules.Task.ViewModels;
using CylaNix.Pages.Object;
using CylaNix.ViewModels.Object;
using CylaNix.Views;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace CylaNix.Modules.Task.Models.Widgets
{
    class TaskWidget : ObjectListWidget
    {
        public TaskWidget() : base()
        {
            object_type = "task";
            acl = "tasks";
        }

        public override WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Model Object)
        {
            if (Gate.Allows("create-tasks"))
            {
                var Add = new FAButton()
                {
                    Text = FontAwesome.Plus,
                    FontSize = buttonSize,
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = Color.FromHex("#007bff")
                };

                Add.Clicked += (s, e) => {
                    // object_type is read when the button is clicked, not when the button is
                    // built. If Render has run by then, the create page type is looked up for
                    // "task". The new page gets the shown record as its parent.
                    var CreatePage = (CylaNix.Pages.Object.Create)System.Activator.CreateInstance(Runtime.Objects.GetPage(object_type, "create"), "task");
                    CreatePage.ParentID = Object.id;
                    CreatePage.ParentType = Object.GetObjectType();
                    OnOpenPage(s, new OpenPageArgs() { Page = CreatePage, AsModal = false });
                };

                AdditionalTitleItems.Add(Add);
            }

            return base.RenderTitle(options, @default, Object);
        }

        public override WidgetContentView Render(SortedList<string, string> options, Model Object)
        {
            // Subclasses set object_type to the kind of record they appear on. It is put back to
            // "task" here so the base lists tasks.
            object_type = "task";
            ParentType = Object.GetObjectType();
            ParentId = Object.id;
            var result = base.Render(options, Object);

            (ViewModel as CylaNix.Modules.Task.ViewModels.SubList).MineOnly = true;

            return result;
        }
    }
}
