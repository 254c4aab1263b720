/*
 * Gets the device location at low accuracy with a ten-second limit, sharing one static lookup task
 * among all callers and instances.
 */
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;

namespace PRIDALOR.PCLUtils
{
    public class LocationHelper
    {
        private static Task<Location> getLocationTask;
        
        public async Task<Location> GetCurrentLocation()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Low, TimeSpan.FromSeconds(10));
                
                // A task that is already set is awaited again instead of a new lookup being
                // started, so a successful fix is reused by every later call.
                if (getLocationTask == null)
                {
                    getLocationTask = Geolocation.GetLocationAsync(request);
                }

                var location = await getLocationTask;
                // Clearing the task on a null result, or on any exception below, lets the next
                // call start a fresh lookup.
                if (location == null)
                {
                    getLocationTask = null;
                }

                return location;
            }
            catch (Exception ex)
            {
                getLocationTask = null;
                return null;
                // Unable to get location
            }
        }

    }
}
