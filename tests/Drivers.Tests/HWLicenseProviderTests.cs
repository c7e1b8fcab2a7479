using BriteMex.License;
using NUnit.Framework;

namespace Drivers.Tests
{
    /// <summary>
    /// Device licences stay in force: without a key the key check accepts, a device has no
    /// licence and no key is stored for it.
    /// </summary>
    [TestFixture]
    public class HWLicenseProviderTests
    {
        [Test]
        public void ADeviceWithoutAnAcceptedKeyHasNoLicenceAndAKeyIsRefused()
        {
            var provider = new HWLicenseProvider("drivers-tests-license.config");

            var missing = Assert.Throws<DeviceLicenseException>(() => provider.GetLicense(12345));
            Assert.AreEqual(DeviceLicenseExceptionReason.NoKeyInLicenseFile, missing.Reason);

            var refused = Assert.Throws<DeviceLicenseException>(() => provider.AddLicense("QAZ2WSX3EDC4RFV5", 12345));
            Assert.AreEqual(DeviceLicenseExceptionReason.EnteredKeyNotValid, refused.Reason);
            Assert.AreEqual(12345, refused.SerialNumber);
            Assert.Throws<DeviceLicenseException>(() => provider.GetLicense(12345));
        }
    }
}
