/*
 * Reads the user's nation-level location from Windows and returns its two-letter ISO code, or an
 * empty string on failure. It passes the ID from GetUserGeoID to GetGeoInfo along with a
 * 256-character buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace BriteMex.Drivers.OTOcamJalvetro
{
    // These two methods called together return "US" if the computer is set up for the USA.
    internal static class GeoIdHelper
    {
        private const int GEOCLASS_NATION = 16;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetUserGeoID(int geoId);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetGeoInfo(int geoId, SYSGEOTYPE geoType,
               string lpGeoData, int cchData, int language);

        public static string GetLocationAsTwoLetterIso()
        {
            return GetGeoInfo(GetUserGeoID(GEOCLASS_NATION), SYSGEOTYPE.GEO_ISO2);
        }

        /// <summary>
        /// The count returned includes the terminating null, so one character is dropped: a return
        /// of 3 keeps two characters. A result of zero or less gives "".
        /// </summary>
        private static string GetGeoInfo(int geoId, SYSGEOTYPE geoType)
        {
            string sGeoData = new String('\0', 256);
            int iReturn = GetGeoInfo(geoId, geoType, sGeoData, 256, 0);
            return iReturn <= 0 ? "" : sGeoData.Substring(0, iReturn - 1);
        }

        private enum SYSGEOTYPE
        {
            GEO_NATION = 1,
            GEO_LATITUDE = 2,
            GEO_LONGITUDE = 3,
            GEO_ISO2 = 4,
            GEO_ISO3 = 5,
            GEO_RFC1766 = 6,
            GEO_LCID = 7,
            GEO_FRIENDLYNAME = 8,
            GEO_OFFICIALNAME = 9,
            GEO_TIMEZONES = 10,
            GEO_OFFICIALLANGUAGES = 11
        }
    }
}
