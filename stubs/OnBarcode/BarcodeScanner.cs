// Stand-in for the OnBarcode scanner library, which can't be had here: only the members the
// project calls, with the decoding handed on to ZXing.Net.
using System.Drawing;
using System.Linq;
using ZXing;

namespace OnBarcode.Barcode.BarcodeScanner
{
    public enum BarcodeType
    {
        DataMatrix
    }

    public static class BarcodeScanner
    {
        /// <summary>
        /// The text of every code of the given type found in the image; empty when there is none.
        /// </summary>
        public static string[] Scan(Bitmap image, BarcodeType type)
        {
            BarcodeReader reader = new BarcodeReader { AutoRotate = true };
            reader.Options.PossibleFormats = new[] { BarcodeFormat.DATA_MATRIX };
            reader.Options.TryHarder = true;
            Result[] results = reader.DecodeMultiple(image);
            return results == null ? new string[0] : results.Select(r => r.Text).ToArray();
        }
    }
}
