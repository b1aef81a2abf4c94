/*
 * Returns the first success in enumeration order, so earlier parsers win; with no match or no
 * parsers, it gives null and false.
 */
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Advertisements;

public static class BluetoothAdvertisementParserExtensions
{
   public static Boolean TryParse(this IEnumerable<BluetoothAdvertisementParser> parsers, IBluetoothScanResult scanResult, out BluetoothAdvertisement advertisement)
   {
      foreach (var parser in parsers)
      {
         if (parser.TryParse(scanResult, out advertisement))
            return true;
      }

      advertisement = null;
      return false;
   }
}
