/*
 * Returns the display name of the user's Windows home location. GetUserGeoID gives the nation's
 * geo ID, GetUserDefaultLCID gives the language, and GetGeoInfo with GEO_FRIENDLYNAME writes the
 * name into a 100-character buffer that is returned trimmed. Along the way it logs the region
 * whose GeoId matches the Nation value under the current user's Control Panel\International\Geo
 * key. Any exception, including a missing key or no matching region, is logged and yields an empty
 * string.
 */
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;


namespace MeasurePro.Utilities
{
    public static class RegionAndLanguageHelper
    {

        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUserGeoID(GeoClass geoClass);
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();
        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid, int geoType, StringBuilder lpGeoData, int cchData, int langid);

        enum GeoClass : int
        {
            /// <summary>
            /// Geo class values accepted by GetUserGeoID; only Nation is used here.
            /// </summary>
            Nation = 16,
            Region = 14,
        }

        private const int GEO_FRIENDLYNAME = 8;

        public static string GetMachineCurrentLocation()
        {
            //Getting OOB Machine current location User format Setting
            try
            {
                int geoID = 0;
                int langid = 0;
                geoID = GetUserGeoID(GeoClass.Nation);
                langid = GetUserDefaultLCID();
                StringBuilder sb = new StringBuilder(100);
                GetGeoInfo(geoID, GEO_FRIENDLYNAME, sb, sb.Capacity, langid);
                RegistryKey geoKey = Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo");
                var val = (string)geoKey.GetValue("Nation");
                // Builds a RegionInfo for every specific culture and takes the first whose GeoId
                // equals the registry value parsed as an integer.
                var region = CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(x => new RegionInfo(x.ToString()))
                    .FirstOrDefault(r => r.GeoId == int.Parse(val));
                LogError.logger.Info("Region From Registry " + region.DisplayName);
                return sb.ToString().Trim();
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }
    }
}
