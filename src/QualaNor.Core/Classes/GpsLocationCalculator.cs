using System;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.Classes
{
  /// <summary>
  /// Great-circle maths on a spherical earth (mean radius 6371 km). Headings are bearings in
  /// radians, clockwise from north.
  /// </summary>
  public static class GpsLocationCalculator
  {
    private const double EARTH_RADIUS_KM = 6371.0;

    public static double GetDistanceInKilometers(GpsLocation from, GpsLocation to)
    {
      var lat1 = DegreesToRadians(from.Latitude);
      var lat2 = DegreesToRadians(to.Latitude);
      var dLat = lat2 - lat1;
      var dLon = DegreesToRadians(to.Longitude - from.Longitude);
      var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
      return EARTH_RADIUS_KM * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    /// <summary>
    /// Initial bearing from one point to another, in [0, 2π).
    /// </summary>
    public static double CalculateHeadingRadians(GpsLocation from, GpsLocation to)
    {
      var lat1 = DegreesToRadians(from.Latitude);
      var lat2 = DegreesToRadians(to.Latitude);
      var dLon = DegreesToRadians(to.Longitude - from.Longitude);
      var y = Math.Sin(dLon) * Math.Cos(lat2);
      var x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
      return (Math.Atan2(y, x) + 2 * Math.PI) % (2 * Math.PI);
    }

    /// <summary>
    /// The change in latitude and longitude, in degrees, of a short step of the given length along a heading.
    /// </summary>
    public static (double deltaLatitude, double deltaLongitude) CalculateDelta(double headingRadians, double distanceMeters, double latitude)
    {
      var distanceRadians = distanceMeters / (EARTH_RADIUS_KM * 1000);
      var deltaLatitude = RadiansToDegrees(distanceRadians * Math.Cos(headingRadians));
      var deltaLongitude = RadiansToDegrees(distanceRadians * Math.Sin(headingRadians) / Math.Cos(DegreesToRadians(latitude)));
      return (deltaLatitude, deltaLongitude);
    }

    public static double RadiansToDegrees(double radians) => radians * 180 / Math.PI;

    private static double DegreesToRadians(double degrees) => degrees * Math.PI / 180;
  }
}
