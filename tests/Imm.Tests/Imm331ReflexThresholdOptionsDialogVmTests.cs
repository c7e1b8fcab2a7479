using System;
using System.Collections.Generic;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.SequenceDialog;
using Jalvetro.Applications.OtoDocs;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// The sequence dialog's reflex threshold options (331 ReflexThresholdOptionsDialogVM, internal,
    /// made as 331 OptionsDialog makes it) sent to the threshold settings (328), whose signal types
    /// for the auto sequence are the ones the device settings take (333 ReflexDeviceSettings).
    /// </summary>
    [TestFixture]
    public class Imm331ReflexThresholdOptionsDialogVmTests
    {
        static readonly string[] Modules = { "BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "ValdaVan.Modules.Common.EventProcessingPresentation.dll",
            "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
            "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll" };

        ModuleSession _session;
        Immittance2Plugin _plugin;
        readonly List<Exception> _errors = new List<Exception>();

        void Error(Exception e)
        {
            _errors.Add(e);
        }

        [SetUp]
        public void Start()
        {
            _errors.Clear();
            ExceptionHandler.DispatchDialogs = true;
            ExceptionHandler.ExceptionReceived += Error;
            _session = new ModuleSession(Modules);
            _session.Container.AddInstance(new WinFormSyncObject());
            _plugin = new Immittance2Plugin();
            ((IDiDependent)_plugin).SetResolver(new ContainerResolver(_session.Container));
        }

        [TearDown]
        public void Stop()
        {
            _plugin.Dispose();
            _session.Dispose();
            ExceptionHandler.ExceptionReceived -= Error;
            ExceptionHandler.DispatchDialogs = false;
        }

        /// <summary>
        /// Only one filtered noise ticked in the dialog: the auto sequence runs that noise, the
        /// high-pass one as the high band noise and the low-pass one as the low band noise.
        /// </summary>
        [TestCase("UseHpnRt", ReflexSignalType.HBN)]
        [TestCase("UseLpnRt", ReflexSignalType.LBN)]
        public void TheOnlyFilteredNoiseTickedIsTheSequencesStimulus(string box, ReflexSignalType expected)
        {
            var repository = _session.Container.Resolve<ISettingsRepository>();
            var threshold = (IReflexThresholdMeasurementSettings)repository.GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId);
            var general = (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            var dialogType = typeof(IGeneralSelection).Assembly.GetType("IxbeVel.Immittance.Presentation.SequenceDialog.ReflexThresholdOptionsDialogVM");
            var dialog = Activator.CreateInstance(dialogType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { _session.Container.Resolve<IGUIMessenger>(), null, general, threshold }, null);

            // The box is ticked first, so the other boxes can all be cleared.
            dialogType.GetProperty(box).SetValue(dialog, true);
            foreach (var other in new[] { "Use500HzRt", "Use1000HzRt", "Use2000HzRt", "Use4000HzRt", "UseBbnRt", "UseHpnRt", "UseLpnRt" })
            {
                if (other != box)
                    dialogType.GetProperty(other).SetValue(dialog, false);
            }
            dialogType.GetMethod("UpdateSettings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);

            CollectionAssert.IsEmpty(_errors);
            threshold = (IReflexThresholdMeasurementSettings)repository.GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId);
            CollectionAssert.AreEqual(new[] { expected }, threshold.GetSignalTypesRt(true));
        }
    }
}
