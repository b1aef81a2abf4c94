/*
 * Recognises a RadFlash scan result and builds its advertisement from the serial number in the
 * local name and the scan's address.
 */
using System.Linq;

using Sylenix.IO.Bluetooth.Extensions;

using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Advertisements.RadFlash;

public class RadFlashAdvertisementParser : BluetoothAdvertisementParser
{
   public override Boolean TryParse(IBluetoothScanResult scanResult, out BluetoothAdvertisement advertisement)
   {
      var advertisementData = scanResult.AdvertisementData;

      var manufacturerData = advertisementData.ManufacturerData;
      // A result qualifies if it is connectable and lists the service UUID, or if it has over four
      // manufacturer bytes whose first two, read in machine byte order, equal the Silicon Labs ID
      // and whose fourth byte is the product ID.
      var isassignedPm1630 = advertisementData.IsConnectable       && advertisementData.ServiceUuids.Contains(ServiceUuids.SERVICE_UUID) ||
                             manufacturerData is { Length: > 4 }   && BitConverter.ToUInt16(manufacturerData
                                                                                          , 0)             == RadFlashEpd.SILABS_MANUFACTURER_ID
                                                                   && manufacturerData[3]                  == RadFlashEpd.RADFLASH_PRODUCT_ID;

      if (isassignedPm1630 && !String.IsNullOrEmpty(advertisementData.LocalName))
      {
         // Keeps the text after the last '#', with trailing spaces removed, so "X #1234 " gives
         // "1234"; a name with no '#' is kept whole.
         var separator = advertisementData.LocalName
                                          .Split('#')
                                          .LastOrDefault()?
                                          .TrimEnd();

         // A qualifying result whose name does not end in an unsigned 32-bit number throws rather
         // than returning false, which also stops the caller's loop over parsers.
         if (!UInt32.TryParse(separator, out var serialNumber))
            throw new FormatException("Failed to parse serial number from RadFlash advertisement: " + advertisementData.LocalName);

         advertisement = new RadFlashAdvertisement(serialNumber.ToString()
                                                 , scanResult.BluetoothAddress);

         return true;
      }

      advertisement = null;
      return false;
   }
}
