/*
 * Takes a snapshot of one network interface's first unicast IPv4 address, first IPv6 address and
 * first gateway address at construction. The values are not refreshed afterwards.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BraviTra.ViewModels;

public class NetworkInterfaceInfo
{
  public NetworkInterfaceInfo(NetworkInterface networkInterface)
  {
    NetworkInterface = networkInterface;

    var ipProperties = networkInterface.GetIPProperties();
    if (ipProperties is not null)
    {
      // The null-conditional steps leave the addresses null when a collection is missing.
      // FirstOrDefault also gives null when no address of that family exists.
      var addresses = ipProperties.UnicastAddresses?.Select(m => m.Address);

      IPv4Address = addresses?.FirstOrDefault(m => m.AddressFamily == AddressFamily.InterNetwork);
      IPv6Address = addresses?.FirstOrDefault(m => m.AddressFamily == AddressFamily.InterNetworkV6);

      GatewayAddress = ipProperties.GatewayAddresses?
        .Select(m => m.Address)
        .FirstOrDefault();
    }
  }

  public NetworkInterface NetworkInterface { get; }

  public IPAddress? IPv4Address { get; }
  public IPAddress? IPv6Address { get; }
  public IPAddress? GatewayAddress { get; }
}
