/*
 * Holds the editable device-selection settings for one device type. It keeps the mode, the single
 * port and the port list copied from a DeviceSelection, along with the modes offered and the ports
 * currently visible.
 */
using Sylenix.CS.Models;
using Sylenix.IO.Ports.ComPort;
using Microsoft.Extensions.DependencyInjection;
using BraviTra.Core;
using BraviTra.Core.Models.Settings;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.ViewModels;

public class ComPortSelection : NotifyPropertyChanged
{
  private DeviceSelectionMode selectedMode;
  private string? selectedPortNo;
  private ICollection<string>? selectedPortNos;

  public ComPortSelection(Extensions.DeviceType deviceType, DeviceSelection deviceSelection)
  {
    DeviceType = deviceType;
    SelectedMode = deviceSelection.Mode;
    SelectedPortNo = deviceSelection.PortNo;
    SelectedPortNos = deviceSelection.PortNos;
    // Only GammaScoutOnline offers FixedComPorts, and every other type may only auto-detect or be
    // disabled. The stored mode is copied as-is, even when it is not among these options.
    DeviceSelectionOptions = DeviceType == Extensions.DeviceType.GammaScoutOnline
      ? new[] { DeviceSelectionMode.FixedComPorts, DeviceSelectionMode.AutoDetect, DeviceSelectionMode.Disabled }
      : new[] { DeviceSelectionMode.AutoDetect, DeviceSelectionMode.Disabled };
  }

  public Extensions.DeviceType DeviceType { get; }

  public DeviceSelectionMode[] DeviceSelectionOptions { get; }

  public DeviceSelectionMode SelectedMode
  {
    get => selectedMode;
    set => SetProperty(ref selectedMode, value);
  }

  public string? SelectedPortNo
  {
    get => selectedPortNo;
    set => SetProperty(ref selectedPortNo, value);
  }

  public ICollection<string>? SelectedPortNos
  {
    get => selectedPortNos;
    set => SetProperty(ref selectedPortNos, value);
  }

  /// <summary>
  /// Recomputed on each read. It merges the available ports of every registered PortWatcher and
  /// sorts them by display name. The null-forgiving operator assumes the array is registered.
  /// </summary>
  public IEnumerable<Port> AvailablePorts => ServiceLocator.ServiceProvider.GetService<PortWatcher[]>()!.SelectMany(m => m.AvailablePorts).OrderBy(m => m.DisplayName);
}
