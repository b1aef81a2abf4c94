/*
 * Plain holder for a host name and its IPv4 and IPv6 addresses.
 */
using System.Net;

namespace BraviTra.ViewModels;

public class NetworkInfo
{
  public string? HostName { get; set; }
  public IPAddress? IPv4Address { get; set; }
  public IPAddress? IPv6Address { get; set; }
}
