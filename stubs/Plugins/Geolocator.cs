// Stands in for Xam.Plugin.Geolocator: the device has a location service (the fix itself comes from
// the Xamarin.Essentials stand-in's Geolocation).
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static IGeolocator Current { get; } = new GeolocatorStandIn();
    }

    class GeolocatorStandIn : IGeolocator
    {
        public bool IsGeolocationAvailable => true;
    }
}
