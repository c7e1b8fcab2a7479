using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.Plugin;
using IxbeVel.Audiometry.LanmeLia.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderApp;
using IxbeVel.Solnotia.GndFileStorage.ToolbarItem;
using IxbeVel.Solnotia.SyraRix.Interface;
using Jalvetro.Applications.OtoDocs;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Initialize;
using DataType = NorsaVel.NoahDataTypeCodes.DataType;
using IxbeVel.Audiometry.Interface;
using NUnit.Framework;
using ValdaVan.Modules.Common.Tracking.Interface;
using Aud200_13 = BriteMex.Data.Audiogram.Aud200_13;
using BriteMex.Data.Audiogram.AudCommon;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The report viewer (ZalriVio REPORTS) as its start (764 OtoDocsStart) builds it from its own
    /// dependency cache over the output folder: its session-file stores and ribbon, the folder's
    /// modules.
    /// </summary>
    [TestFixture]
    public class ReportViewerTests
    {
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        string _dir;

        [SetUp]
        public void CacheOfTheViewer()
        {
            // As its cache builder (096) writes it into the installation folder.
            _dir = Path.Combine(Path.GetTempPath(), "viewer-" + Guid.NewGuid());
            Directory.CreateDirectory(_dir);
            OtoDocsStart.SaveDependencyCache(OtoDocsStart.PublicKey, TestContext.CurrentContext.TestDirectory, Path.Combine(_dir, OtoDocsStart.DependencyCacheFileName));
        }

        [TearDown]
        public void RemoveCache()
        {
            Directory.Delete(_dir, true);
        }

        OtoDocsStart Viewer()
        {
            return new OtoDocsStart(new NoResources(), TestContext.CurrentContext.TestDirectory, Path.Combine(_dir, OtoDocsStart.DependencyCacheFileName));
        }

        /// <summary>
        /// File > Save of the kernel (399's serializer) with an audiogram of the audiometry plug-in;
        /// opened in the viewer, the audiogram reaches the tone model of the report's audiogram
        /// elements through the viewer's session-file store (296, signed with its key), not the
        /// kernel's external-reporting one.
        /// </summary>
        [Test]
        public void ASessionSavedByTheKernelOpensInTheViewerAndReachesTheToneModel()
        {
            var sessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
            var measured = sessionTime.AddMinutes(15);
            var audiogram = new Aud200_13.TAudioSession();
            var thr = audiogram.ToneTHRAudiogram[0];
            thr.MeasCond.SignalType1 = TSignalType.st_Tone;
            thr.MeasCond.SignalOutput1 = TSignalOutput.so_ACL;
            thr.MeasCond.TransType1 = TTransType.tt_TDH39;
            thr.MeasCond.dBWeighting1 = TdBWeighting.dw_HTL;
            thr.Curve.Add(new TTonePoint { Freq1 = 1000, Freq2 = 1000, Intensity1 = 250, Status = TPointStatus.ps_NoStatus });
            var action = new NoahAction(new ActionData(new ActionId(DataType.Audiogram, measured), sessionTime, 200, 13, 9651, 1, measured, ""), audiogram);
            var gnd = Path.Combine(_dir, "session.gnd");
            using (var file = File.Create(gnd))
                ActionListSerializer.Serialize(new[] { action }, new Actors("AB", new Client("1", "Demo", "Client", "", Gender.Unknown)), sessionTime, file);

            using (var viewer = Viewer())
            {
                viewer.Open(gnd);

                Assert.AreEqual("IxbeVel.Audiometry.LanmeLia", viewer.Container.Resolve<IToneDataStorage>().GetType().Assembly.GetName().Name);
                var repository = viewer.Container.Resolve<IToneRepository>();
                var test = repository.GetReadModel(repository.GetDescriptors()[measured]).Audiogram.Tests.Single();
                Assert.AreEqual(Ears.Left, test.Conditions.TargetEar);
                Assert.AreEqual(25.0, test.Points.Single().Intensity.Level);
            }
        }

        /// <summary>
        /// The report builder's menu configurer (074) fills the viewer's ribbon, which its window
        /// shows: the Home tab, a group per category with its buttons, and the quick-access items
        /// that the viewer's settings keep. Load Data (315) is the item Mono can create (the other
        /// items are WPF commands); its dialog service is WPF too and is not reached here.
        /// </summary>
        [Test]
        public void TheMenuConfigurerFillsTheRibbonTheWindowShows()
        {
            using (var viewer = Viewer())
            {
                var configuration = viewer.Container.Resolve<IApplicationConfiguration>();
                configuration.QuickAccessToolBarItems.Clear();
                configuration.QuickAccessToolBarItems.Add("Load Data");
                var loadData = new OpenFileToolbarItem(viewer.Container.Resolve<ISolnotiaDataHandler>(), null, configuration, viewer.Container.Resolve<ITracking>());

                new ApplicationMenuConfigurer(viewer.Container.Resolve<IRibbonBuilder>(), new IReportBuilderToolbarItem[] { loadData },
                    new IReportBuilderMenuItem[] { loadData }, OdsTrace.Instance.Logger, configuration).Configure();

                var ribbon = viewer.Container.Resolve<IRibbon>();
                var home = ribbon.Tabs.Single();
                Assert.AreEqual("Home", home.Header);
                var file = home.Groups.Single();
                Assert.AreEqual("File", file.Header);
                Assert.AreEqual("Load Data", file.Items.Single().Label);
                Assert.AreSame(loadData.Command, ribbon.MenuItems.Single().Command);
                Assert.AreEqual("Load Data", ribbon.QuickAccessMenuItems.Single().Header);
            }
        }
    }
}
