/*
 * Checks that settings objects survive a save and reload. Most tests change one object reached
 * through IPersistConfiguration and write it with XmlSerializer. They then dispose the
 * Configuration, build a fresh one, assign the read-back object to it, and read the value through
 * IConfiguration or the persisted property. Save and Load are the plain serializer round trips
 * those tests share. The remaining tests use a single Configuration to check three things: a
 * property grid converter against its DefaultValueAttribute, the speaker socket names, and the
 * Bekesy change event.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The configuration the plug-in hands to the kernel through IPersistConfiguration, written to
    /// XML and read back as the kernel's settings persister does.
    /// </summary>
    [TestFixture]
    public class ConfigurationTests
    {
        /// <summary>
        /// Replaced inside the round-trip tests. The test disposes the old instance itself, and
        /// TearDown disposes whichever instance the field holds last, so no instance is left
        /// undisposed.
        /// </summary>
        private Configuration configuration;

        [SetUp]
        public void CreateConfiguration()
        {
            configuration = new Configuration();
        }

        [TearDown]
        public void DropConfiguration()
        {
            ((IDisposable)configuration).Dispose();
        }

        /// <summary>
        /// Serializes by the runtime type, so every serializable member of the concrete settings
        /// class is written whatever the static type at the call.
        /// </summary>
        private static string Save(object settings)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(settings.GetType()).Serialize(writer, settings);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The persisted properties take and return object, so the caller names the type to read,
        /// and the result is assigned back without a cast.
        /// </summary>
        private static object Load(Type type, string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        [Test]
        public void MeasurementSettingsAreSavedAndLoaded()
        {
            var persisted = (IPersistConfiguration)configuration;
            var general = (GeneralMeasurementSettings)persisted.GeneralMeasurementSettings;
            // Flipping rather than assigning a fixed value keeps the test meaningful whatever the
            // default is.
            general.ResetLevelOnTransducerChange = !general.ResetLevelOnTransducerChange;
            general.FrequencyResolution = FrequencyResolution.Oct12th;
            var expectedReset = general.ResetLevelOnTransducerChange;
            string xml = Save(general);

            ((IDisposable)configuration).Dispose();
            configuration = new Configuration();
            persisted = (IPersistConfiguration)configuration;
            // Proves the fresh instance does not already hold Oct12th, so the later assertion can
            // only pass if the value came from the XML.
            Assert.AreNotEqual(FrequencyResolution.Oct12th, ((GeneralMeasurementSettings)persisted.GeneralMeasurementSettings).FrequencyResolution);
            persisted.GeneralMeasurementSettings = Load(typeof(GeneralMeasurementSettings), xml);

            // Read through IConfiguration to show that the object assigned on the persistence side
            // is the one the plug-in's own interface returns.
            Assert.AreEqual(FrequencyResolution.Oct12th, ((IConfiguration)configuration).GeneralMeasurementSettings.FrequencyResolution);
            Assert.AreEqual(expectedReset, ((GeneralMeasurementSettings)persisted.GeneralMeasurementSettings).ResetLevelOnTransducerChange);
        }
    
        [Test]
        public void PluginConfigurationIsSavedAndLoaded()
        {
            var persisted = (IPersistConfiguration)configuration;
            var plugin = (PluginConfiguration)persisted.PluginConfiguration;
            plugin.LookPatientInTheEye = !plugin.LookPatientInTheEye;
            var expected = plugin.LookPatientInTheEye;
            string xml = Save(plugin);

            ((IDisposable)configuration).Dispose();
            configuration = new Configuration();
            persisted = (IPersistConfiguration)configuration;
            persisted.PluginConfiguration = Load(typeof(PluginConfiguration), xml);

            Assert.AreEqual(expected, ((IConfiguration)configuration).PluginConfiguration.LookPatientInTheEye);
        }

        [Test]
        public void OnStoreFrequencyTurnedOffIsSavedAndLoaded()
        {
            var persisted = (IPersistConfiguration)configuration;
            var tone = (ToneMeasurementSettings)persisted.ToneMeasurementSettings;
            // A flag several objects deep. Reading it back false shows the nested FrequencyShift
            // graph is written and rebuilt, not just the top level.
            tone.FrequencyShift.TestTypeThrMcl.OnStoreFrequenciesBC.Frequency1000 = false;
            string xml = Save(tone);

            ((IDisposable)configuration).Dispose();
            configuration = new Configuration();
            persisted = (IPersistConfiguration)configuration;
            persisted.ToneMeasurementSettings = Load(typeof(ToneMeasurementSettings), xml);

            tone = (ToneMeasurementSettings)persisted.ToneMeasurementSettings;
            Assert.IsFalse(tone.FrequencyShift.TestTypeThrMcl.OnStoreFrequenciesBC.Frequency1000);
        }

        [Test]
        public void FrequencyRangeEnteredInGridLeavesTheDefaultsAlone()
        {
            var phone = TypeDescriptor.GetProperties(typeof(FrequencyRanges))["Phone"];
            // The default range is the instance held by the DefaultValueAttribute on the Phone
            // property, read through TypeDescriptor as a property grid reads it.
            var defaultRange = (FrequencyRangeSelection)((DefaultValueAttribute)phone.Attributes[typeof(DefaultValueAttribute)]).Value;
            var ranges = ((GeneralMeasurementSettings)((IPersistConfiguration)configuration).GeneralMeasurementSettings).FrequencyRanges;

            // Parses the text as the grid's converter does when a user types a range.
            ranges.Phone = (FrequencyRangeSelection)phone.Converter.ConvertFrom("250 .. 8000 Hz");

            Assert.AreEqual(250, ranges.Phone.MinValue);
            // The default must still read 125 to 20000 after the edit. Had the conversion or the
            // assignment written into the attribute's instance, MinValue here would be 250.
            Assert.AreEqual(125, defaultRange.MinValue);
            Assert.AreEqual(20000, defaultRange.MaxValue);
        }

        [Test]
        public void SpeakerNameUndefinedIsKeptForFrontSockets()
        {
            var names = ((GeneralViewOptions)((IPersistConfiguration)configuration).GeneralViewOptions).SpeakerNames;
            // Socket3's name on a fresh configuration serves as the undefined value. Assigning it
            // to the front sockets must keep it there rather than replace it with another name.
            var undefined = names.Socket3;

            names.Socket1 = undefined;
            names.Socket2 = undefined;

            Assert.AreEqual(undefined, names.Socket1);
            Assert.AreEqual(undefined, names.Socket2);
        }

        [Test]
        public void BekesyPulsedSetThroughConfigurationNotifies()
        {
            var bekesy = ((IConfiguration)configuration).BekesyMeasurementSettings;
            var notified = false;
            ((BekesyMeasurementSettings)bekesy).OptionsChanged += (sender, e) => notified = true;

            // Set through the IConfiguration view while the handler is attached on the concrete
            // class, so the event has to come from the property change itself.
            bekesy.Pulsed = !bekesy.Pulsed;

            Assert.IsTrue(notified);
        }
    }
}
