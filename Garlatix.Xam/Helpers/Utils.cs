/*
 * Reads the device's position once and packs the result into one string split at the '@': any
 * error text goes before it and "lat,lon" goes after it. Each failure, including a null location,
 * leaves the part after the '@' empty. Each success leaves the part before it empty.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Garlatix.Xam.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// Answers "error@lat,lon": "@19.4326,-99.1332" with the device's position, or the reason
        /// followed by "@" when there is none.
        /// </summary>
        public static async Task<string> GetLatLon()
        {
            try
            {
                Location _location = await Geolocation.GetLocationAsync();
                if (_location == null)
                {
                    return "No se pudo obtener tu ubicación@";
                }
                // InvariantCulture keeps the decimal point, so the comma only ever separates
                // latitude from longitude, even in cultures that write 19,4326.
                return "@" + _location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + _location.Longitude.ToString(CultureInfo.InvariantCulture);
            }
            catch (FeatureNotSupportedException)
            {
                return "Tu dispositivo no puede obtener tu ubicación@";
            }
            catch (PermissionException)
            {
                return "Debes permitir el acceso a tu ubicación@";
            }
            catch (Exception ex)
            {
                return "No se pudo obtener tu ubicación: " + ex.Message + "@";
            }
        }
    }
}
