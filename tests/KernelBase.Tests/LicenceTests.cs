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
        static readonly string ConfigPath = Path.Combine(InstalledInfo.BaseDirectory, "plugins.config");
        string savedConfig;

        [SetUp]
        public void KeepShippedConfig()
        {
            savedConfig = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;
        }

        [TearDown]
        public void RestoreShippedConfig()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            if (savedConfig != null)
                File.WriteAllText(ConfigPath, savedConfig);
            else
                File.Delete(ConfigPath);
        }

        [Test]
        public void ALicensedPluginWithoutLicenceLoadsAsExpired()
        {
            PluginManagerTests.WriteConfig(PluginManagerTests.Entry("LicensedTestPlugin", 3, 1, "REM_L", true));
            Plugin plugin = PluginLoader.LoadPlugins(new StringCollection()).Plugins.Single();

            Assert.IsTrue(plugin.LicenseExpired);
            Assert.IsFalse(plugin.IsInstansiated);
            Assert.Throws<JalvetroLicenseException>(() => { var instance = plugin.Instance; });
        }

        [Test]
        public void TheStartChecksFindNoLicence()
        {
            Assert.IsFalse(FunctionLicense.HasValidLicense(typeof(LicensedTestPlugin)));
            Assert.IsFalse(LicenseManager.IsValid(typeof(LicensedTestPlugin)));
            Assert.IsFalse(FunctionLicense.IsValid("QAZ2WSX3EDC4", typeof(LicensedTestPlugin).GUID));
        }

        [Test]
        public void NoKeyIsAcceptedOrMade()
        {
            var license = new BaseLicense(typeof(LicensedTestPlugin).GUID);

            Assert.IsFalse(license.Validate("QAZ2WSX3EDC4RFV5"));
            Assert.Throws<ArgumentException>(() => license.Validate("not base32!"));
            Assert.Throws<NotSupportedException>(() => Keyer.GenerateBaseKey(typeof(LicensedTestPlugin), 1));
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
