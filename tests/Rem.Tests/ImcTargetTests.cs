using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Process;
using Himsa.IMC2.DataDefinitions;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// Job 4: a fitting module hands a target in over IMC2. Its commands reach the kernel's Noah 4 IMC
    /// connector (what the Noah host's IMC server helper calls); the kernel's IMC initialisation (401)
    /// hands its IMC handler to the plug-in of plugins.config that serves the protocol (the REM
    /// plug-in, 476), whose service takes the target (487 SetTargetCurve -> 486 SetTargetCurve) into
    /// the manual target rule; the service then calculates the targets into the record.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ImcTargetTests
    {
        // the kernel saves its options when it loads the plug-ins: the user's options file is put back
        string options;
        byte[] savedOptions;

        [TearDown]
        public void ClearLoadedPlugins()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            if (savedOptions != null)
                File.WriteAllBytes(options, savedOptions);
            else if (options != null)
                File.Delete(options);
        }

        [Test]
        public void ImcInsertionGainTargetReachesTheRemTarget()
        {
            // As the process starts the kernel (no Noah patient database here), then its plug-ins.
            using (var host = new Form())
            using (var kernel = new ServiceInterface(host) { RunningMode = new RunningMode(true, null) { ImcServer = true } })
            {
                options = new OptionsPersister().DefaultFilePath;
                savedOptions = File.Exists(options) ? File.ReadAllBytes(options) : null;
                kernel.InitializePlugins();
                var connector = kernel.ActionHandler.Noah4ImcConnector;

                object data = null;
                int result = 0;
                connector.CommandEx((int)TOCmdNo.SetTOCProtocol, (int)TOCProtocol.IMC2, ref data, ref result);
                Assert.AreEqual(TOCProtocol.IMC2, kernel.ActionHandler.ImcHandler.CurrentProtocol);

                var targetCurve = new TargetCurve { TargetConditions = { CalculationRule = "NAL-NL2", Side = TSide.Left } };
                targetCurve.TargetPoints = new List<TargetPoint> { new TargetPoint { Frequency = 1000, InsertionGain = 25 }, new TargetPoint { Frequency = 2000, InsertionGain = 30 } };
                data = targetCurve;
                connector.CommandEx((int)IMCCommandEnum.SetTargetCurve, 0, ref data, ref result);

                var service = LogicSingleton.ServiceInterface;
                var fittingDetails = service.Configuration.RemMeasurementSettings.FittingDetails;
                Assert.AreEqual(BriteMex.Plugin.Rem.DataTypes.TargetRule.Manual, fittingDetails.TargetRule.Rule);

                Storage.RecordEntry live = service.Storage[Ear.Left].Record[TestType.Live][0];
                service.TargetRules.Calculate(Types.TestModality.Rear, null, live, null, null, null, 0, fittingDetails, EarStates.Left,
                    new Dictionary<Ear, int> { { Ear.Left, 65 }, { Ear.Right, 65 } }, null, null);

                int[] target = live.Measurement[StorageCurveType.InsertionGain].cB.FftPoints;
                Assert.AreEqual(250, target[(int)CurveTypes.FrequencytoR161(1000)]);
                Assert.AreEqual(300, target[(int)CurveTypes.FrequencytoR161(2000)]);
                Assert.AreEqual("NAL-NL2", live.FittingDetailsPublic.RuleName);
            }
        }
    }
}
