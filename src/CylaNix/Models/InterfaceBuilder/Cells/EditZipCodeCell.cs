/*
 * Adapts the inherited masked text box to postal codes with a numeric keyboard and a simple mask
 * that adds optional positions after the required leading digits. Literals are kept in both the
 * stored Value and copied text.
 */
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Cells
{
    public class EditZipCodeCell : EditTextCell
    {
        public EditZipCodeCell(string name, string value) : base(name,value) {
            Text.Keyboard = Xamarin.Forms.Keyboard.Numeric;
            Text.MaskType = MaskType.Simple;
            Text.Mask = "00000#9999";            
            Text.ValueMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.CutCopyMaskFormat = Syncfusion.XForms.MaskedEdit.MaskFormat.IncludeLiterals;
            Text.HidePromptOnLeave = true;
        }
    }
}
