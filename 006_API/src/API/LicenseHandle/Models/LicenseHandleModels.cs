/*
 * Holds the data types and helpers that the licensing code shares. LicenseInfo carries a license's
 * type, key, token, holder name, dongle serial, expiry and validity. Constants holds fixed key
 * strings, the service base address and two enum/string conversions. ToEnumString gives the text
 * the license window shows for error codes, and GetEnumLicenseTypeFromString maps text back to a
 * LicenseType. LicenseUpdated groups a license type, an update kind and an error code into one
 * value.
 */
using RestSharp;
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;

namespace API.LicenseHandle.Models
{
    public class LicenseInfo
    {
        public LicenseType LicenseType { get; set; }

        public string Key { get; set; } = "";

        /// <summary>
        /// Can be set only through the constructors.
        /// </summary>
        public string Token { get; private set; } = "";

        /// <summary>
        /// Defaults to the moment the object is created.
        /// </summary>
        public DateTime Expiration { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts false; no constructor sets it.
        /// </summary>
        public bool Valid { get; set; }

        public string LicenseeName { get; set; } = "";

        public string LicenseDongleSN { get; set; } = "";

        public LicenseInfo(LicenseType LicenseType, string Key, string Token)
        {
            this.LicenseType = LicenseType;
            this.Key = Key;
            this.Token = Token;
        }

        public LicenseInfo(LicenseType LicenseType, string Key, string Token, string licenseename)
        {
            this.LicenseType = LicenseType;
            this.Key = Key;
            this.Token = Token;
            this.LicenseeName = licenseename;
        }

        public LicenseInfo(LicenseType LicenseType, string Key, string Token, string licenseename, string sn)
        {
            this.LicenseType = LicenseType;
            this.Key = Key;
            this.Token = Token;
            this.LicenseeName = licenseename;
            this.LicenseDongleSN = sn;
        }

        /// <summary>
        /// Leaves LicenseType at the enum's zero value and the strings empty.
        /// </summary>
        public LicenseInfo(){}
    }

    public static class Constants
    {
        public const string KEY_SENSELOCK_DEFAULT = "12345678";
        public const string KEY_SENSELOCK_ADMIN = "<SENSELOCK_ADMIN_KEY>";
        public const string KEY_SENSELOCK_USER = "<SENSELOCK_USER_KEY>";

        public const string account = "<KEYGEN_ACCOUNT_ID>";
        /// <summary>
        /// The two constants are joined at compile time, so the base address always ends with the
        /// account value.
        /// </summary>
        public const string URLhead = "https://api.keygen.sh/v1/accounts/" + account;

        public const double BUFFER_NUMBER_OF_DAYS_FOR_LAST_ACCESSED = 3.0;

        public const int TIMER_FOR_KEY_CHECK_VALUE = 5000;

        public static LicenseType GetEnumLicenseTypeFromString(string val)
        {
            try
            {
                // Putting quotes around the text makes it a JSON string, which Json.NET then
                // matches against the enum's member names or their EnumMember values.
                return JsonConvert.DeserializeObject<LicenseType>("\"" + val + "\"");
            }
            catch(Exception) { }

            // Any text that fails to convert, including text whose embedded quote breaks the JSON,
            // returns LICENSE_NONE instead of throwing.
            return LicenseType.LICENSE_NONE;
        }

        public static string ToEnumString<T>(T value)
        {
            Type type = typeof(T);
            var name = Enum.GetName(type, value);
            // Throws if value is not a defined member, because GetName then returns null. Also
            // throws unless that member has exactly one EnumMember attribute.
            var enumMemberAttribute = ((System.Runtime.Serialization.EnumMemberAttribute[])type.GetField(name).GetCustomAttributes(typeof(System.Runtime.Serialization.EnumMemberAttribute), true)).Single();
            return enumMemberAttribute.Value;
        }
    }

    public class LicenseUpdated
    {
        public LicenseType LicenseType { get; set; }

        public LicenseUpdate LicenseUpdate { get; set; }

        public LicenseErrorCodes LicenseErrorCodes { get; set; }

        /// <summary>
        /// Sets each property to its NONE member.
        /// </summary>
        public LicenseUpdated()
        {
            LicenseType = LicenseType.LICENSE_NONE;
            LicenseUpdate = LicenseUpdate.LICENSEUPDATE_NONE;
            LicenseErrorCodes = LicenseErrorCodes.LICENSE_NONE;
        }

        public LicenseUpdated(LicenseType licenseType, LicenseUpdate licenseUpdate, LicenseErrorCodes licenseErrorCodes)
        {
            LicenseType = licenseType;
            LicenseUpdate = licenseUpdate;
            LicenseErrorCodes = licenseErrorCodes;
        }
    }
}
