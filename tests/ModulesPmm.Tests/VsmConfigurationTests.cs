using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class VsmConfigurationTests
    {
        /// <summary>
        /// The VSM reporting configuration provider (259), found by the DI scan, asks the kernel for
        /// the VSM view options; the kernel's answer (initial update) becomes the speech-mapping
        /// configuration commands: the coarse FFT resolution is the one-third-octave resolution.
        /// </summary>
        [Test]
        public void VsmViewOptionsFromTheKernelBecomeSpeechMappingConfigurationCommands()
        {
            using (var session = new ModuleSession("IxbeVel.Vsm.ExternalReportingConfigurationProvider.dll", "ValdaVan.Modules.Common.EnvironmentServices.dll"))
            {
                var consumers = session.Container.Resolve<IExternalConfigurationConsumers>();
                var view = new VsmView { FftResolutionCurves = FftResolution.Coarse };
                // The kernel answers a consumer's request with the configurations it asked for (401).
                consumers.RequestConfigurationUpdate += (sender, e) =>
                    ((IExternalConfigurationConsumer)sender).UpdateConfigurations(
                        e.Value.Where(x => x == "BriteMex.Plugin.Vsm.VsmPlugin").Select(x => new KeyValuePair<string, object>(x, view)), true);

                var resolutions = new List<CompressionRatioResolution>();
                session.Container.Resolve<IMessenger>().Register<CurveResolutionCommand>(this, c => resolutions.Add(c.CurveResolution));

                var provider = session.Container.Resolve<Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve>()
                    .ResolveComposition<IConfigurationProvider>().Single(x => x.GetType().Name == "SpeechMappingConfigurationProvider");
                provider.Initialize();

                Assert.IsTrue(provider.Initialized);
                Assert.AreEqual(new[] { CompressionRatioResolution.ThreeBandsPerOctave }, resolutions.ToArray());
            }
        }
    }
}
