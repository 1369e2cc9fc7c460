/*
 * Object cell that passes its name, type and id unchanged to EditParentCell's constructor.
 */
using System;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
	public class EditObjectCell : EditParentCell
	{
		public EditObjectCell(String name, String object_type, Int32 object_id) : base(name, object_type, object_id)
		{
		}
	}
}
