/*
 * Checks that licensing refuses everything when no licence is installed. A licensed plug-in loads
 * flagged as expired and cannot be instantiated, and the start-up checks all report invalid. No
 * key validates and none can be generated. A licensed class without a GuidAttribute is rejected.
 * LicensedTestPlugin supplies the GUID and the licence provider these checks key on.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.License;
using BriteMex.Utility;
using NUnit.Framework;

namespace KernelBase.Tests
{
    /// <summary>
    /// Without a licence the checks refuse: at plug-in load, and where the kernel asks at start.
    /// </summary>
    [TestFixture]
    public class LicenceTests
    {
        [Test]
        public void ALicensedPluginWithoutLicenceLoadsAsExpired()
        {
            Plugin plugin = PluginManagerTests.Entry("LicensedTestPlugin", 3);

            // Without a licence the entry is marked expired and no instance is made. Reading
            // Instance afterwards throws instead of constructing the plug-in.
            Assert.IsTrue(plugin.LicenseExpired);
            Assert.IsFalse(plugin.IsInstansiated);
            Assert.Throws<JalvetroLicenseException>(() => { var instance = plugin.Instance; });
        }

        [Test]
        public void TheStartChecksFindNoLicence()
        {
            Assert.IsFalse(FunctionLicense.HasValidLicense(typeof(LicensedTestPlugin)));
            Assert.IsFalse(LicenseManager.IsValid(typeof(LicensedTestPlugin)));
            // The GUID passed here comes from the GuidAttribute on LicensedTestPlugin, so the key
            // is checked against that function.
            Assert.IsFalse(FunctionLicense.IsValid("QAZ2WSX3EDC4", typeof(LicensedTestPlugin).GUID));
        }

        [Test]
        public void NoKeyIsAcceptedOrMade()
        {
            var license = new BaseLicense(typeof(LicensedTestPlugin).GUID);

            Assert.IsFalse(license.Validate("QAZ2WSX3EDC4RFV5"));
            // The exclamation mark and the space lie outside the base32 alphabet, so this input is
            // refused with an exception rather than a false result.
            Assert.Throws<ArgumentException>(() => license.Validate("not base32!"));
            Assert.Throws<NotSupportedException>(() => Keyer.GenerateBaseKey(typeof(LicensedTestPlugin), 1));
            // Adding the default encrypted licence fails with a cryptographic error rather than
            // registering a licence for the audiometer features.
            Assert.Throws<System.Security.Cryptography.CryptographicException>(
                () => FeatureLicenseControl.Instance.AddEncryptedLicense("Default", LicenseType.Device, 1,
                    FeatureLicenseControl.DefaultAuricalAudLicense, LicenseFeatureGroup.AudiometerFeatures));
        }

        [Test]
        public void AClassWithoutFunctionGuidIsRefused()
        {
            var error = Assert.Throws<JalvetroLicenseException>(() => LicenseManager.Validate(typeof(NoGuidLicensed)));
            StringAssert.Contains("GuidAttribute", error.Message);
        }

        [LicenseProvider(typeof(OdsLicenseProvider))]
        class NoGuidLicensed
        {
        }
    }
}
