using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.ApplicationConfiguration;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using BriteMex.Plugin.Oae.UI.KernelAdapter;
using BriteMex.Utility;
using IxbeVel.Hit.ExternalReportingDataProvider;
using IxbeVel.Hit.StandardTestModel.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Oae.DpModel.Interface.Common;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpTable;
using IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TePresentation.ReportElementDefinition.TeTable;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EnvironmentServices;
using DpModelType = IxbeVel.Oae.DpModel.Interface.DpType;
using Battery = BriteMex.Drivers.AuricalHit.Battery;
using Coupler = BriteMex.Plugin.Hit.Common.Coupler;

namespace OaeHit.Tests
{
    /// <summary>
    /// The OAE and HIT report elements meet the data their stores give: the DP-gram graph's product
    /// names, the OAE elements' default ear and the HIT result table's telecoil sweep.
    /// </summary>
    [TestFixture]
    public class ReportElementJoinTests
    {
        /// <summary>
        /// Job: a DP-gram measured on the simulated device, saved by the kernel and opened in the
        /// report viewer (345 store, 026 repository); the DP-gram element (343 DpOaeGraphViewModel)
        /// draws its default product, F2minusF1, and its noise overlays read F2 (they had codes of
        /// their own, for which the points hold no product: the element threw when it drew).
        /// </summary>
        [Test]
        public void TheDpGramElementFindsTheProductsOfASavedDpGram()
        {
            var file = Path.Combine(InstalledInfo.BaseDirectory, "OaeTestDevice.xml");
            using (var stream = File.Create(file))
                new XmlSerializer(typeof(TestDeviceConfig)).Serialize(stream, new TestDeviceConfig { DpGramPointMeasureTime = 20 });
            var measured = new DateTime(2024, 5, 6, 10, 0, 0);
            NoahAction saved;
            try
            {
                using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
                {
                    var ended = new ManualResetEvent(false);
                    device.MeasurementEnded += (s, e) => ended.Set();
                    var until = DateTime.Now.AddSeconds(20);
                    while (device.DeviceState != DeviceState.Idle && DateTime.Now < until)
                        Thread.Sleep(50);
                    Assert.AreEqual(0, device.StartDpGramMeasurement(new DpGramMeasurementSetup
                    {
                        F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4, L1 = 65, L2 = 55, LowerFrequency = 1000, UpperFrequency = 2000,
                        PointsPerOctave = PointsPerOctave.Fr_3,
                    }, false));
                    Assert.IsTrue(ended.WaitOne(60000));
                    var container = new CurveContainer<DpCurve>();
                    container[0] = device.GetDpCurve();
                    using (var plugin = new PluginAdapter())
                        saved = plugin.ToNoah(new BriteMex.Plugin.Action(new ActionData(new ActionId(DataType.DPGram_L, measured), measured, 200, 2, 9658, 0, measured, ""), container));
                }
            }
            finally
            {
                File.Delete(file);
                using (new UsbLiteDeviceHandler()) { }
            }

            string gnd;
            using (var stream = new MemoryStream())
            {
                ActionListSerializer.Serialize(new[] { saved }, new Actors("AB", new Client("17", "Doe", "Jane", "1970-01-01", Gender.Female)), measured, stream);
                gnd = System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
            using (var session = new ModuleSession("IxbeVel.Oae.ActionDeserializer.dll", "IxbeVel.Oae.DrariTor.dll", "IxbeVel.Oae.DpModel.dll"))
            {
                session.Load(gnd);
                var repository = session.Container.Resolve<IDpRepository<DpGramLId>>();
                var point = repository.GetReadModel(repository.GetDescriptors().Values.Single()).DataSet.Tests.Single().DpPoints.First();

                Assert.IsNotNull(point[DpModelType.F2minusF1]);
                Assert.AreSame(point[DpModelType.Dp1], point[DpModelType.F2minusF1]);
                Assert.AreSame(point[DpModelType.Dp2], point[DpModelType.F1minusF2]);
                Assert.AreSame(point[DpModelType.Dp1], point[DpModelType.F2]);
            }
        }

        /// <summary>
        /// Job: a DP table and a TE table placed on a report take their providers' (343, 348) default
        /// ear mode, which their view models parse and switch on as Left or Right (the defaults Print
        /// and BodyPlotMode were values of their own: the new tables stayed empty).
        /// </summary>
        [Test]
        public void NewOaeTablesShowTheLeftEar()
        {
            var dpTable = new DpTableDefinitionProvider(null, null, null, null).GetDefinitions().Single().DefaultSettings;
            var teTable = new TeTableDefinitionProvider(null, null, null, null, null).GetDefinitions().Single().DefaultSettings;

            OaeViewMode mode;
            Assert.IsTrue(Enum.TryParse(dpTable.GetStringSetting("DpTableViewMode"), out mode));
            Assert.AreEqual(OaeViewMode.Left, mode);
            Assert.IsTrue(Enum.TryParse(teTable.GetStringSetting("TeTableViewMode"), out mode));
            Assert.AreEqual(OaeViewMode.Left, mode);
        }

        /// <summary>
        /// Job: the DP-IO graph's norm sets (343 DpIoNormativeProvider) as the program loads them from
        /// its DpIoNormData folder through the kernel's configuration (204). A set with only
        /// unequal L1/L2 areas gives no frequencies, and the other sets still load (the adapter's
        /// First threw on it, which lost that set and ended the loading of the sets after it).
        /// </summary>
        [Test]
        public void ANormSetWithoutEqualLevelAreasLeavesTheOtherNormSetsLoaded()
        {
            var folder = Path.Combine(InstalledInfo.BaseDirectory, "DpIoNormData");
            Directory.CreateDirectory(folder);
            try
            {
                var serializer = new XmlSerializer(typeof(DpIoNormativeData));
                var unequal = new DpIoNormativeData { Name = "Unequal", NormAreas = new List<DpIoNormArea> { new DpIoNormArea { Level1 = 65, Level2 = 55,
                    Points = new List<DpIoFrequencyPoint> { new DpIoFrequencyPoint { InputLevel = 2000, Level = -5 }, new DpIoFrequencyPoint { InputLevel = 2000, Level = 10 } } } } };
                var equal = new DpIoNormativeData { Name = "Equal", NormAreas = new List<DpIoNormArea> { new DpIoNormArea { Level1 = 60, Level2 = 60,
                    Points = new List<DpIoFrequencyPoint> { new DpIoFrequencyPoint { InputLevel = 2000, Level = -5 }, new DpIoFrequencyPoint { InputLevel = 2000, Level = 10 } } } } };
                foreach (var set in new[] { unequal, equal })
                    using (var stream = File.Create(Path.Combine(folder, set.Name + ".xml")))
                        serializer.Serialize(stream, set);

                // Made as the DI container makes it (its scan of 343 needs WPF, which Mono lacks).
                var provider = new DpIoNormativeProvider(new ApplicationDataConfiguration(), OdsTrace.Instance.Logger);

                CollectionAssert.AreEquivalent(new[] { "Unequal", "Equal" }, provider.GetNormDataOptions().Select(x => x.Name));
                CollectionAssert.IsEmpty(provider.GetNormativeDataByName("Unequal").NormAreas);
                Assert.AreEqual(2000, provider.GetNormativeDataByName("Equal").NormAreas.Single().Frequency);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Job: the kernel's HIT report. Its store's parser (316) gives the telecoil sweep of a standard
        /// test as the sweep the result table's telecoil row (319 StandardResultTableViewModel) reads,
        /// TC (it gave TelecoilFreqResp, while TC was the 318 parser's TeleCoil, a value of its own).
        /// </summary>
        [Test]
        public void TheKernelsHitDataGivesTheTelecoilSweepTheResultTableReads()
        {
            var data = new HitData(9656, DateTime.Now) { Battery = Battery.Unknown, Coupler = Coupler.Hac };
            var telecoil = new FrequencyMeasurement(EarStates.Left, HitDataTypes.Telecoil, 31.6);
            telecoil.Curve.Add(new BriteMex.Drivers.AuricalHit.FrequencyPoint(1000, 31.6, 95.0));
            data.FrequencyMeasurements.Add(telecoil);

            var set = StandardTestDataParser.ParseStandardTestData(data, IxbeVel.Hit.Interface.Ear.Left, new DebugService());

            Assert.IsNotNull(set.MeasurementCurves.SingleOrDefault(x => x.SweepType == StandardSweepTestType.TC));
        }
    }
}
