/*
 * Exposes the base advertisement data for one address through IAdvertisementData; each
 * ServiceUuids read copies the UUIDs into a new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.BluetoothLE;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class AdvertisementData(ulong bluetoothAddress) : Sylenix.IO.Bluetooth.BleuIo.BluetoothAdvertisementData(bluetoothAddress), IAdvertisementData
{
    IReadOnlyList<byte[]> IAdvertisementData.ServiceData => ServiceData;

    Guid[] IAdvertisementData.ServiceUuids => ServiceUuids.ToArray();
}
