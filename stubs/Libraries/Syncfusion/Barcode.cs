// Stand-in for Syncfusion.SfBarcode.XForms and Syncfusion.Barcode.Engine.XForms (Syncfusion Essential
// Studio for Xamarin: SfBarcode), built from a plain Xamarin.Forms Label that shows the code it holds (the Label
// stands for the drawn QR code, so it shows even with ShowText false).
using Xamarin.Forms;

namespace Syncfusion.SfBarcode.XForms
{
    public enum BarcodeSymbolType { QRCode, QRBarcode = QRCode }

    public class QRBarcodeSettings
    {
        public int XDimension { get; set; }
    }

    public class SfBarcode : ContentView
    {
        private readonly Label code = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public SfBarcode()
        {
            Content = code;
        }

        public string Text
        {
            get { return code.Text; }
            set { code.Text = value; }
        }

        public bool ShowText { get; set; }
        public BarcodeSymbolType Symbology { get; set; }
        public QRBarcodeSettings SymbologySettings { get; set; }
    }
}

namespace Syncfusion.Barcode.Engine.XForms
{
    // Imported by the app without a type used; keeps the namespace alive.
    internal class Placeholder
    {
    }
}
