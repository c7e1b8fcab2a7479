/*
 * Tests the audiometry services end to end through a resolver built over a freshly scanned
 * container. SetUp scans the test output folder with the kernel assembly's public key and, by
 * reflection, wraps the container in the kernel's non-public ResolverClass; TearDown disposes the
 * container again. Each test builds an AudJobKernel from that resolver and drives it with
 * measurement settings and commands. It then checks either a session saved and reopened, or what
 * the services report. Two tests first create an installation folder the build does not ship,
 * write one file into it, and delete it in finally whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.RequiredMeasurements.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.AudioTrailFinder;
using BriteMex.Plugin.Aud.HughsonWestlakeValidator;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.RequiredMeasurements.Interface.Aud;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.JalvetroStateMachine.Interface;

namespace Aud.Tests
{
    /// <summary>
    /// The services the audiometry logic takes from the kernel's container (423 TryResolve), found by
    /// the kernel's scan of the output folder and handed to the plug-in as the kernel's resolver: the
    /// audit trail of a tone session, saved with the session and read by the Hughson-Westlake and
    /// manual-entry checks (611, 612); the installation's required-measurement configurations (120
    /// through 641's file services); the automated test flows (613).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudKernelServicesTests
    {
        /// <summary>
        /// Discards every resource dictionary URI given to it while the container initializes.
        /// </summary>
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        /// <summary>
        /// Made anew in SetUp and disposed in TearDown; the resolver wraps this container, so both
        /// are usable only between the two.
        /// </summary>
        JalvetroUnityContainer _container;
        IDiResolver _resolver;

        // a container per test, as per program start: the loader keeps what it found for the container's life
        [SetUp]
        public void ScanTheOutputFolderAsTheKernelDoes()
        {
            // As 397 DiContainer.CreateContainer: the kernel's own key over the output folder.
            var keys = new List<byte[]> { typeof(BriteMex.Kernel.DiContainer.DiContainer).Assembly.GetName().GetPublicKey() };
            _container = new JalvetroUnityContainer(keys);
            // The cache is generated from the test directory with the same key list the container
            // was built with.
            _container.Initialize(new NoResources(), JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys));
            // the resolver 401 ServiceInterface hands the plug-ins (IDiDependent)
            _resolver = (IDiResolver)Activator.CreateInstance(typeof(ServiceInterface).Assembly.GetType("BriteMex.Kernel.Logic.Service.ResolverClass"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { _container }, null);
        }

        [TearDown]
        public void Dispose()
        {
            // The next SetUp builds a new container and a new resolver around it.
            _container.Dispose();
        }

        /// <summary>A folder of the installation the build does not make, for one test's files only.</summary>
        static string InstallationFolder(string name)
        {
            // The folder sits in the test directory, beside the assemblies the container scanned.
            var folder = Path.Combine(TestContext.CurrentContext.TestDirectory, name);
            // Failing when the folder already exists keeps shipped or leftover files from mixing
            // into the test; a leftover appears only if an earlier run's finally did not delete
            // it.
            Assert.IsFalse(Directory.Exists(folder), "the build ships no " + name + " folder");
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Levels are passed as 400 and 300 for the 40 and 30 dB named in the trail test, so the
        /// intensity is in tenths of a dB.
        /// </summary>
        static void Tone(AudJobKernel k, short level, bool on)
        {
            var ms = new MeasurementSettings(false);
            ms.MeasCond.TestMode = AudiometerTestMode.Tone;
            ms.TonePoint.Intensity1 = level;
            ms.Channel1On = on;
            k.Service.Audiometer.SetMeasurementSettings(ms);
        }

        /// <summary>
        /// Switches to threshold measurement, then sets the ear and the frequency that the
        /// following store commands record.
        /// </summary>
        static void Frequency(AudJobKernel k, EarStates ear, int frequency)
        {
            k.Command(TM.Tone, CPCommandID.ToneMeasurementType, ToneMeasurementType.THR);
            k.Service.Ear = ear;
            k.Command(TM.Tone, CPCommandID.SpecifyFrequencyChange, frequency);
        }

        [Test]
        public void TheToneTrailIsSavedWithTheSessionAndTheChecksReadItsPresentations()
        {
            // The using disposes this object at the end of the test, before TearDown disposes the
            // container under the resolver.
            using (var k = new AudJobKernel(_resolver))
            {
                // 1 kHz right: presented at 40 and 30 dB, stored at 30; 4 kHz right: stored with no tone presented
                Tone(k, 400, false);
                Frequency(k, EarStates.Right, 1000);
                // Each on and then off pair is one presentation, first at 40 dB and then at 30 dB,
                // and no response is recorded.
                Tone(k, 400, true);
                Tone(k, 400, false);
                Tone(k, 300, true);
                Tone(k, 300, false);
                k.Command(TM.Tone, CPCommandID.StoreToneTrackPrimary, TPointStatus.ps_NoStatus);
                Frequency(k, EarStates.Right, 4000);
                // Stored straight after switching to 4 kHz, so the trail has a store mark at this
                // frequency with no presentation before it.
                k.Command(TM.Tone, CPCommandID.StoreToneTrackPrimary, TPointStatus.ps_NoStatus);

                // Save and then Open round-trip the session, so the asserts below see the trail as
                // read back rather than the one in memory.
                AudioMeasurement read = k.Open(k.Save());

                Assert.IsNotNull(read.Trail, "the trail is saved with the session");
                var marks = read.Trail.Marks.ToArray();
                // Exactly two store marks, in store order: 1000 and then 4000.
                CollectionAssert.AreEqual(new[] { 1000, 4000 }, marks.OfType<StoreTonePointTrailMark>().Select(m => m.Frequency));
                // Only frequencies with presentations appear in the validator's result, which is
                // why 4000 is absent from the expected string.
                var hughsonWestlake = HughsonWestlakeTrailValidator.Validate(RightLeft.Right, marks, Transducer.Air);
                // the 1 kHz run ended at the stored level without a response: not completed; 4 kHz had no presentation
                Assert.AreEqual("1000:NotCompleted", string.Join(" ", hughsonWestlake.Select(p => p.Frequency + ":" + p.HughsonWestLakeState)));
                // False for 1 kHz, which has presentations in the trail; true for 4 kHz, which was
                // stored without any.
                Assert.IsFalse(ManualEntryAudioTrailFinder.Validate(RightLeft.Right, marks, 1000, TestMode.Search, Transducer.Air));
                Assert.IsTrue(ManualEntryAudioTrailFinder.Validate(RightLeft.Right, marks, 4000, TestMode.Search, Transducer.Air));
            }
        }

        [Test]
        public void ASisiResultIsTrailedFromItsSisiPoint()
        {
            using (var k = new AudJobKernel(_resolver))
            {
                var sisi = new MeasurementSettings(false);
                sisi.MeasCond.TestMode = AudiometerTestMode.Sisi;
                // 500 is on the same tenths-of-a-dB scale as the tone levels in the trail test.
                sisi.TonePoint.Intensity1 = 500;
                k.Service.Audiometer.SetMeasurementSettings(sisi);
                // Routed to the right ear on channel 1, which is why the result is read back under
                // EarStates.Right.
                k.Command(TM.SISI, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.SISI, CPCommandID.SpecifyFrequencyChange, 1000);
                // A single store, so the saved session holds one SISI point and the trail holds
                // one store mark.
                k.Command(TM.SISI, CPCommandID.StoreSisi);

                AudioMeasurement read = k.Open(k.Save());

                Assert.AreEqual(1, read.SisiAudiograms[EarStates.Right].Curve.Count);
                var stored = read.Trail.Marks.OfType<StoreTonePointTrailMark>().Single();
                // The test mode and the frequency are compared as one string, so a failure shows
                // both.
                Assert.AreEqual(TestMode.Sisi + ":1000", stored.TestMode + ":" + stored.Frequency);
            }
        }

        [Test]
        public void TheRequiredMeasurementConfigurationOfTheInstallationIsLoaded()
        {
            var folder = InstallationFolder("RequiredMeasurements");
            try
            {
                var audRequirements = new AudDataRequirements();
                // One point at 1000 in AcConfig; only its frequency is checked after reading back.
                audRequirements.ToneDataConfiguration.AcConfig.Frequencies.Add(new ThresholdFrequencyPointConfiguration(1000, true, false, true, true, 0));
                // The requirements are serialized into an XmlDocument so that its root element can
                // be embedded as RequirementInfo in the configuration file.
                var requirementInfo = new XmlDocument();
                using (var writer = requirementInfo.CreateNavigator().AppendChild())
                    new XmlSerializer(typeof(AudDataRequirements)).Serialize(writer, audRequirements);
                // The configuration found later is asserted by this file name.
                var file = Path.Combine(folder, "Clinic.rmconfig");
                using (var s = File.Create(file))
                    new XmlSerializer(typeof(ZalrivioRequiredMeasurements)).Serialize(s, new ZalrivioRequiredMeasurements
                    {
                        Requirements = new List<RequiredMeasurementsInfo>
                        {
                            new RequiredMeasurementsInfo
                            {
                                Plugin = "BriteMex.Plugin.Aud.AudPlugin",
                                RequirementInfo = requirementInfo.DocumentElement
                            }
                        }
                    });

                using (var k = new AudJobKernel(_resolver))
                {
                    var options = k.Service.Configuration.GeneralViewOptions;
                    Assert.IsNull(k.Service.RmeService.GetAudDataRequirements(), "none chosen");
                    // the configurations found, of which the options offer one to choose
                    var found = options.AvailableRequiredMeasurementConfigs.Keys.Single();
                    Assert.AreEqual("Clinic.rmconfig", Path.GetFileName(found));
                    // Choosing the found key is what makes the service read that file; before
                    // this, no requirements were returned.
                    options.RequiredMeasurementOptions.RequiredMeasurementsConfig = found;

                    var requirements = k.Service.RmeService.GetAudDataRequirements();

                    // The single 1000 point written above comes back, so the embedded element was
                    // read from the file.
                    Assert.AreEqual(1000, requirements.ToneDataConfiguration.AcConfig.Frequencies.Single().Frequency);
                }
            }
            finally
            {
                // Deleted recursively even when an assert fails, so the next run's
                // InstallationFolder check does not trip on a leftover folder.
                Directory.Delete(folder, true);
            }
        }

        [Test]
        public void TheConfiguredAutomatedTestFlowIsOfferedOnlyWhenInstalled()
        {
            var folder = InstallationFolder("Flows");
            try
            {
                // A minimal flow file; its name without the extension is the configuration name
                // used below.
                File.WriteAllText(Path.Combine(folder, "Screening.xml"), "<Flow />");
                using (var k = new AudJobKernel(_resolver))
                {
                    var automatedTest = k.Service.Configuration.GeneralMeasurementSettings.AutomatedTestGeneralConfiguration;

                    // A configured name that has a file in Flows is given back as the flow
                    // definition.
                    automatedTest.AutomatedTestConfig = "Screening";
                    Assert.AreEqual("Screening", ((IFlowProvider)k.Service).FlowDefinition);
                    automatedTest.AutomatedTestConfig = "Diagnostic";
                    // A configured name with no matching file gives null.
                    Assert.IsNull(((IFlowProvider)k.Service).FlowDefinition);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
