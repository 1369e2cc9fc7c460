// Stand-in for ZXing.Net.Mobile (ZXing.Mobile, ZXing.Net.Mobile.Forms): the camera scanner of the console phone.
// Scan returns the code the phone was given (`scan CODE`), or null when none was (cancelled). ZXing.Result and
// ZXing.BarcodeFormat come from the real ZXing.Net package.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZXing.Net.Mobile.Forms
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }

    public class MobileBarcodeScanner
    {
        // Set by the phone stand-in (`scan CODE`): the next Scan returns this text, once.
        public static string NextScan;

        public Task<Result> Scan()
        {
            return Scan(null);
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var text = Interlocked.Exchange(ref NextScan, null);
            Console.WriteLine(text == null ? "[scanner] cancelled" : "[scanner] scanned " + text);
            if (text == null)
                return Task.FromResult<Result>(null);
            var format = options?.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.QR_CODE;
            return Task.FromResult(new Result(text, null, null, format));
        }
    }
}
