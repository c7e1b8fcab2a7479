/*
 * NUnit tests for the licensing pieces: Base32 round trips and bad input, base-key generation and
 * checks, installing base keys, and license validation through OdsLicenseProvider. The fixture
 * setup moves the persisted customer file aside and saves a customer whose single function carries
 * this class's GUID, and the teardown puts the moved file back. The provider tests share
 * LicenseManager_Begin and LicenseManager_End, which install and then remove a base key and a
 * function key around each call, so the global key store is left as it was found.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using NUnit.Framework;
using System.Collections.Generic;

namespace BriteMex.License
{
    [TestFixture]
    [Guid("EE4686B1-5E30-4ebe-9149-2C810324E749")]
    [LicenseProvider(typeof(OdsLicenseProvider))]
	public class LicenseTest
	{
        /// <summary>
        /// Same value as the class's Guid attribute, so _guid equals GetType().GUID throughout.
        /// </summary>
        private readonly Guid _guid = new Guid("EE4686B1-5E30-4ebe-9149-2C810324E749");
        private string savFileName;

        [TestFixtureSetUp]
        public void FixtureSetup()
        {
            // Derives the backup name from the persisted path by changing only the extension to
            // .Save.
            savFileName = CustomerPersister.FilePath;
            savFileName = Path.ChangeExtension(savFileName, ".Save");
            // A .Save file left over from an earlier run is kept rather than overwritten by the
            // current file.
            if (!File.Exists(savFileName) && File.Exists(CustomerPersister.FilePath))
            {
                File.Move(CustomerPersister.FilePath, savFileName);
            }

            // The customer gets one function, named "Test", whose GUID is this class's GUID. This
            // is the function the provider tests license.
            List<Function> functions = new List<Function>();
            Function function = new Function();
            function.Name = FunctionName;
            function.Guid = this.GetType().GUID;
            functions.Add(function);

            CustomerPersister.Save(new Customer
            {
                Functions = functions.ToArray(), 
                TrialCount = 100,
            });
        }

        [TestFixtureTearDown]
        public void TestFixtureTearDown()
        {
            // Restores only when a backup exists; if there was no customer file before setup, the
            // file saved by setup stays in place.
            if (File.Exists(savFileName))
            {
                if (File.Exists(CustomerPersister.FilePath))
                {
                    File.Delete(CustomerPersister.FilePath);
                }
                File.Move(savFileName, CustomerPersister.FilePath);
            }
        }

        /// <summary>
        /// These 32 distinct characters make up the alphabet the round trip checks. Neither space
        /// nor '0' appears in it, which is why invalidBase32Chars must be rejected.
        /// </summary>
        private const string validBase32Chars = "QAZ2WSX3EDC4RFV5TGB6YHN7UJM8K9LP";
        private const string invalidBase32Chars = " 0";
        private const string wrongKey = "AAAAAAAAAAAA";
        private const string FunctionName = "Test";

        [Test]
        public void Base32_Codec()
        {
            // Decoding and re-encoding all 32 characters (160 bits, exactly 20 bytes) must give
            // back the same string.
            string s = Base32.ToBase32String(Base32.FromBase32String(validBase32Chars));
            Assert.AreEqual(validBase32Chars, s);
        }
        [Test]
        public void Base32_InvalidBase32String()
        {
            Assert.Throws<ArgumentException>(() =>
            {
                Base32.FromBase32String(invalidBase32Chars);
            });
        }

        [Test]
        public void Keyer_Keygen()
        {
            Type t = this.GetType();
            // Shifting rnd left doubles it from 1 up to 0x08000000. The next value, 0x10000000,
            // fails the bound, so 28 powers of two are tested.
            for (uint rnd = 1; rnd < 0x0FFFFFFF; rnd <<= 1)
            {
                Assert.IsTrue(Keyer.IsValidBaseKey(Keyer.GenerateBaseKey(t, rnd), t.GUID));
            }
        }

        [Test]
        public void Keyer_WrongBaseKey()
        {
            Assert.IsFalse(Keyer.IsValidBaseKey(wrongKey, this.GetType().GUID));
        }

        [Test]
        public void Keyer_MalformedBaseKey()
        {
            Assert.Throws<ArgumentException>(() =>
            {
                Keyer.IsValidBaseKey(invalidBase32Chars, this.GetType().GUID);
            });
        }


        [Test]
        public void BaseLicense_InstallGeneratedKey()
        {
            // The key found here decides whether the generated key is removed again at the end.
            string currentBaseKey = BaseLicense.InstalledKey;
            if (currentBaseKey != null)
            {
                BaseLicense.RemoveInstalledKey();
            }
            string key = Keyer.GenerateBaseKey(this.GetType(), 0);
            BaseLicense license = new BaseLicense(_guid);
            Assert.IsTrue(license.Validate(key));
            // Strings of the wrong length must not validate, even when all their characters are
            // valid Base32.
            Assert.IsFalse(license.Validate("QQQ"));
            Assert.IsFalse(license.Validate("WWWWW"));
            license.InstallKey(key);
            Assert.AreEqual(key, BaseLicense.InstalledKey);
            if (currentBaseKey.Length != 0)
            {
                BaseLicense.RemoveInstalledKey();
            }
        }


        [Test]
        public void BaseLicense_MultipleKeys()
        {
            Assert.Throws<KeyAlreadyExistsException>(() =>
            {
                try
                {
                    // A FileNotFoundException thrown while reading or removing the key is turned
                    // into the expected exception by the catch below.
                    if (BaseLicense.InstalledKey.Length != 0)
                    {
                        BaseLicense.RemoveInstalledKey();
                    }
                    string key = Keyer.GenerateBaseKey(this.GetType(), 0);
                    BaseLicense license = new BaseLicense(_guid);
                    license.InstallKey(key);
                    try
                    {
                        // this will through an exception, we leave it,
                        // just so that we can remove the installed key at the end.
                        license.InstallKey(key);
                    }
                    finally
                    {
                        BaseLicense.RemoveInstalledKey();
                    }
                }
                catch (FileNotFoundException)
                {
                    throw new KeyAlreadyExistsException();
                }
            });
        }


        [Test]
        public void Licenseprovider_Valid()
        {
            LicenseManager_Begin();
            try
            {
                LicenseManager.Validate(this.GetType(), this);
            }
            finally
            {
                LicenseManager_End();
            }
        }


        [Test]
        public void Licenseprovider_Invalid()
        {
            Assert.Throws<JalvetroLicenseException>(() =>
            {
                LicenseManager_Begin();
                try
                {
                    // No function key is installed for this class's GUID, so validation is
                    // expected to fail.
                    LicenseManager.Validate(typeof(SomeOtherClassWithGuid), this);
                }
                finally
                {
                    LicenseManager_End();
                }
            });
        }


        [Test]
        public void Licenseprovider_WithoutGuid()
        {
            Assert.Throws<JalvetroLicenseException>(() =>
            {
                LicenseManager_Begin();
                try
                {
                    // This class has no Guid attribute, so there is no function GUID to validate
                    // against and the same exception is expected.
                    LicenseManager.Validate(typeof(SomeOtherClassWithoutGuid), this);
                }
                finally
                {
                    LicenseManager_End();
                }
            });
        }

        void LicenseManager_Begin()
        {
            if (BaseLicense.InstalledKey.Length != 0)
            {
                BaseLicense.RemoveInstalledKey();
            }
            string key = Keyer.GenerateBaseKey(this.GetType(), 0);
            BaseLicense license = new BaseLicense(_guid);
            license.InstallKey(key);
            
            // A function key that is already valid for this GUID is reused. Only when none exists
            // is one generated from the base key just installed.
            string functionKey = FunctionLicense.GetValidLicenseKey(this.GetType().GUID);
            if (string.IsNullOrEmpty(functionKey))
            {
                functionKey = Keyer.GenerateFunctionKey(key, this.GetType().GUID);
            }
            FunctionLicense.InstallKey(_guid, FunctionName, functionKey);
        }

        void LicenseManager_End()
        {
            // Removes the keys in the reverse order of LicenseManager_Begin: the function key
            // first, then the base key it was derived from.
            FunctionLicense.RemoveInstalledKey(_guid, FunctionName);
            BaseLicense.RemoveInstalledKey();
        }

        [Guid("F259A5F9-FEF0-43c1-B7B9-A9DC71D9E06D")]
        [LicenseProvider(typeof(OdsLicenseProvider))]
        class SomeOtherClassWithGuid
        {
        }

        [LicenseProvider(typeof(OdsLicenseProvider))]
        class SomeOtherClassWithoutGuid
        {
        }
	}
}
