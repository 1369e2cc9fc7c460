/*
 * Reuses the object list widget to list the files attached to the record being rendered. Render
 * sets the listed type to file and copies the parent type and id from that record before the base
 * class renders it.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Modules.File.Models.Widgets
{
	internal class ObjectFilesWidget : ObjectListWidget
	{//start class ObjectFilesWidget

		public ObjectFilesWidget() : base()
		{
			// The defaults require the view-files capability; form_id starts as "0", and Add would
			// throw if the base defaults already held that key.
			defaults["capability"] = "view-files";
			defaults.Add("form_id", "0");
		}

		public override WidgetContentView Render(SortedList<string, string> options, Model Object)
		{
			this.object_type = "file";

			this.ParentType = Object.GetObjectType();
			this.ParentId = Object.id;

			return base.Render(options, Object);
		}
	}//end class ObjectFilesWidget


}
