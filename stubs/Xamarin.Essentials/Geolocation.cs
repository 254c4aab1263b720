// Stands in for Xamarin.Essentials' Geolocation and Geocoding with their data types. The GPS is a
// device: its fix is the "latitude,longitude" named in PRIDALOR_LOCATION, else it has no fix and no
// location comes back; no location has place names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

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

    public class Placemark { }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Fix());

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Fix());

        static Location Fix()
        {
            var at = Environment.GetEnvironmentVariable("PRIDALOR_LOCATION")?.Split(',');
            return at?.Length == 2 ? new Location(double.Parse(at[0], CultureInfo.InvariantCulture), double.Parse(at[1], CultureInfo.InvariantCulture)) : null;
        }
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude) =>
            Task.FromResult(Enumerable.Empty<Placemark>());
    }
}
