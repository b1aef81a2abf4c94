/*
 * Provides subnet arithmetic on IPAddress bytes and matches addresses against filter strings.
 * Broadcast and network addresses come from a byte-wise OR or AND with the mask. IsInSameSubnet
 * compares the network addresses of two addresses. IsInRange does a byte-wise comparison against
 * both bounds. Matches parses a filter in one of several notations and calls these helpers,
 * recursing for comma lists. TryMatches wraps it so that parse failures become a false return.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Net;

public static class IPAddressExtensions
{
    public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
    {
        var ipAdressBytes = address.GetAddressBytes();
        var subnetMaskBytes = subnetMask.GetAddressBytes();

        if (ipAdressBytes.Length != subnetMaskBytes.Length)
        {
            throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
        }

        var broadcastAddress = new byte[ipAdressBytes.Length];
        for (int i = 0; i < broadcastAddress.Length; i++)
        {
            broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
        }
        IPAddress ipAddress = new IPAddress(broadcastAddress);
        return ipAddress;
    }

    public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
    {
        var ipAdressBytes = address.GetAddressBytes();
        var subnetMaskBytes = subnetMask.GetAddressBytes();

        if (ipAdressBytes.Length != subnetMaskBytes.Length)
        {
            throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
        }

        var broadcastAddress = new byte[ipAdressBytes.Length];
        for (int i = 0; i < broadcastAddress.Length; i++)
        {
            broadcastAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
        }
        IPAddress ipAddress = new IPAddress(broadcastAddress);
        return ipAddress;
    }

    public static bool IsInSameSubnet(this IPAddress address, IPAddress matchAddress, IPAddress subnetMask)
    {
        IPAddress network1 = address.GetNetworkAddress(subnetMask);
        IPAddress network2 = matchAddress.GetNetworkAddress(subnetMask);

        var result = network1.Equals(network2);
        return result;
    }

    public static bool IsInRange(this IPAddress address, IPAddress lowerInclusive, IPAddress upperInclusive)
    {
        if (lowerInclusive.AddressFamily != upperInclusive.AddressFamily)
        {
            throw new ArgumentOutOfRangeException($"The IP address range {lowerInclusive}-{upperInclusive} is invalid. The lower and upper addresses must belong to the same address family.");
        }

        // this can't be in range if it's in a different address family
        if (address.AddressFamily != lowerInclusive.AddressFamily)
        {
            return false;
        }

        byte[] addressBytes = address.GetAddressBytes();
        byte[] lowerBytes = lowerInclusive.GetAddressBytes();
        byte[] upperBytes = upperInclusive.GetAddressBytes();

        bool lowerBoundary = true, upperBoundary = true;

        for (int i = 0; i < lowerBytes.Length && (lowerBoundary || upperBoundary); i++)
        {
            if ((lowerBoundary && addressBytes[i] < lowerBytes[i]) || (upperBoundary && addressBytes[i] > upperBytes[i]))
            {
                return false;
            }

            lowerBoundary &= (addressBytes[i] == lowerBytes[i]);
            upperBoundary &= (addressBytes[i] == upperBytes[i]);
        }

        return true;
    }

    public static bool TryMatches(this IPAddress address, string filter, out bool matchResult)
    {
        var result = false;
        try
        {
            // Any exception, such as an unparsable address or a family mismatch, ends here as a
            // false return with matchResult false.
            matchResult = address.Matches(filter);
            result = true;
        }
        catch (Exception)
        {
            matchResult = false;
        }
        return result;
    }
    public static bool Matches(this IPAddress address, string filter)
    {
        var result = false;
        
        if (string.IsNullOrEmpty(filter))
        {
            result = true;
        }
        else if (filter.Contains(','))
        {
            // Commas are checked first, so each list entry may itself use range, mask or
            // single-address notation.
            var matches = filter.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(m => address.Matches(m)).ToList();
            result = matches.Any(m => m);
        }
        else if (filter.Contains('-'))
        {
            // Only the first two dash-separated parts are used, as the inclusive lower and upper
            // bounds.
            var parts = filter.Split('-');
            var lowerIp = IPAddress.Parse(parts[0].Trim());
            var upperIp = IPAddress.Parse(parts[1].Trim());
            result = address.IsInRange(lowerIp, upperIp);
        }
        else if (filter.Contains('<'))
        {
            // the notation ip-address<mask> e.g. 192.168.0.0<255.255.254.0>
            var networkAddress = filter.Split('<')[0];
            var ip = IPAddress.Parse(networkAddress.Trim());
            // Captures the text between '<' and '>'; without a closing '>' the group is empty and
            // the Parse below throws.
            var maskNetwork = Regex.Match(filter, @"\<([^)]*)\>");
            var subnetMask = maskNetwork.Groups[1].Value;
            var mask = IPAddress.Parse(subnetMask.Trim());
            result = address.IsInSameSubnet(ip, mask);
        }
        else
        {
            // A plain address matches only by exact equality.
            var ip = IPAddress.Parse(filter.Trim());
            result = address.Equals(ip);
        }
        return result;
    }
}
