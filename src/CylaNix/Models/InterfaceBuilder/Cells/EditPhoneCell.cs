/*
 * Adapts the inherited masked text box to phone numbers with a telephone keyboard and a simple
 * mask with fixed punctuation literals. Both the stored Value and copied text keep those literals,
 * so the saved string includes the punctuation.
 */
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditPhoneCell : EditTextCell
    {
        public EditPhoneCell(string name, string value) : base(name,value) {
            Text.Keyboard = Xamarin.Forms.Keyboard.Telephone;
            Text.MaskType = MaskType.Simple;
            Text.Mask = "(000) 000-0000C999999";            
            Text.ValueMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.CutCopyMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.HidePromptOnLeave = true;
        }
    }
}
