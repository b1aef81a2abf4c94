/*
 * Stores how a device is chosen, as a mode plus port numbers, with JSON handled by a custom
 * converter and text that lists the ports in manual mode.
 */
using BraviTra.Core.Json;
using Sylenix.Linq;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Sylenix;

namespace BraviTra.Core.Models.Settings;

[JsonConverter(typeof(DeviceSelectionConverter))]
public struct DeviceSelection
{
	DeviceSelectionMode mode;
	public DeviceSelectionMode Mode { readonly get => mode; set => mode = value; }

	string? portNo;
	public string? PortNo { readonly get => portNo; set => portNo = value; }

	/// <summary>
	/// Runs only for new DeviceSelection(); a default value skips it and leaves PortNos null, which
	/// ToString allows for.
	/// </summary>
	public DeviceSelection()
	{
		mode = DeviceSelectionMode.Automatic;
		portNo = null;
		PortNos = new List<string>();
	}

	public ICollection<string> PortNos { get; set; }

	public override string ToString()
	{
		var s = Mode.ToDisplayString();
		if (Mode == DeviceSelectionMode.Manual)
		{
			if (PortNos is null || PortNos.Count == 0)
				s += " (None)";
			else
				s += " (" + PortNos.Select(m => m == "0" ? m : $"COM{m}")
					.StringJoin(", ", " & ") + ")";
		}
		return s;
	}
}
