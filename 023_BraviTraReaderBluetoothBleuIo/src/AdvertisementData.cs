using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.BluetoothLE;

namespace BraviTra.Reader.Bluetooth.BleuIo;

/// <summary>
/// Advertisement fields gathered from BleuIO scan output.
/// </summary>
public class AdvertisementData(ulong bluetoothAddress) : IAdvertisementData
{
    public ulong BluetoothAddress { get; set; } = bluetoothAddress;

    public string? LocalName { get; set; }

    /// <inheritdoc />
    public IList<Guid> ServiceUuids { get; } = [];

    /// <inheritdoc />
    public List<byte[]> ServiceData { get; } = [];

    /// <inheritdoc />
    public byte[]? ManufacturerData { get; set; }

    /// <inheritdoc />
    public bool IsConnectable { get; set; }

    /// <inheritdoc />
    public int TxPower { get; set; }

    IReadOnlyList<byte[]> IAdvertisementData.ServiceData => ServiceData;

    /// <summary>
    /// Copies the list on every call, so callers cannot change ServiceUuids through the array.
    /// </summary>
    Guid[] IAdvertisementData.ServiceUuids => ServiceUuids.ToArray();
}
