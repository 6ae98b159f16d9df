// Stand-in for the device side of Xamarin.Essentials' Geolocation: it answers the position that
// the phone stand-in gives the device, and no position while none is given.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }

    public static class Geolocation
    {
        // The device's position, set by the phone stand-in; null while the device has none.
        public static Location DeviceLocation { get; set; }

        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(DeviceLocation);
        }
    }
}
