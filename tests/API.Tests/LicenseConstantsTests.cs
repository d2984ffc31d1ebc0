using System;
using API.LicenseHandle.Models;
using Xunit;

namespace API.Tests
{
    /// <summary>
    /// LicenseHandleModel itself can't be loaded under Mono (it holds the WPF licence window in a
    /// field), so these go through the licence constants it stores and shows with.
    /// </summary>
    public class LicenseConstantsTests
    {
        [Fact]
        public void StoredLicenseType_ReadsBackFromItsText()
        {
            string stored = Constants.ToEnumString(LicenseType.LICENSE_DONGLE);
            Assert.Equal("Floating Dongle License", stored);
            Assert.Equal(LicenseType.LICENSE_DONGLE, Constants.GetEnumLicenseTypeFromString(stored));
            Assert.Equal(LicenseType.LICENSE_NONE, Constants.GetEnumLicenseTypeFromString("no such type"));
        }

        [Fact]
        public void RefusalMessage_ComesFromTheCode()
        {
            Assert.Equal("Dongle License could not be opened.", Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_OPEN_FAILED));
            Assert.Throws<InvalidOperationException>(() => Constants.ToEnumString(LicenseErrorCodes.LICENSE_NONE));
        }
    }
}
