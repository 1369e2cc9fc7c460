// Stand-in for the namespace Syncfusion.SfMaskedEdit.XForms (Syncfusion Essential Studio for Xamarin):
// imported by the app without a type used, so it only has to exist.
namespace Syncfusion.SfMaskedEdit.XForms
{
    internal class Placeholder
    {
    }
}
