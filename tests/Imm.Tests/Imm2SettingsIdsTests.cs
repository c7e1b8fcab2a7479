using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.Configuration.ReflexDecay;
using BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Presentation.TympScreening;
using Jalvetro.Applications.OtoDocs;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// The immittance-2 settings commands as their senders send them, under the senders' ids: the
    /// plug-in's options (455 over 458's adapters), the screens' view models (331) and the sequence
    /// dialogs' ids. The settings models (328) take them, with no exception dialog, and the
    /// settings read them back.
    /// </summary>
    [TestFixture]
    public class Imm2SettingsIdsTests
    {
        static readonly string[] Modules = { "BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "ValdaVan.Modules.Common.EventProcessingPresentation.dll",
            "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
            "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll" };

        ModuleSession _session;
        Immittance2Plugin _plugin;
        readonly List<Exception> _errors = new List<Exception>();

        /// <summary>The exception dialogs of the plug-in's event adapter, handed to the test instead.</summary>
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

        T Settings<T>(SettingsModelId id)
        {
            return (T)_session.Container.Resolve<ISettingsRepository>().GetSettings(id);
        }

        void Send<T>(T command)
        {
            _session.Container.Resolve<IGUIMessenger>().Send(command);
        }

        /// <summary>
        /// The tymp screening options the kernel hands the screen at start (401 sets them on 456
        /// TympScreeningTm, which initializes its options page from them): reflex screening alone
        /// and the screener's pump speed and minimum pressure.
        /// </summary>
        [Test]
        public void TheTympOptionsHandedOverAtStartAreTheSettingsUsed()
        {
            var options = new TympScreeningMeasurementSettings(new TympScreeningMeasurementSettingsAdapter());
            var saved = new TympScreeningMeasurementSettings();
            saved.MeasurementSelection.UseTymp = false;
            saved.MeasurementSelection.UseScreening = true;
            saved.TympScreenerProbeMeasurementSettings.PumpSpeed = TympSweepSpeed.TwoHundredDaPS;
            saved.TympScreenerProbeMeasurementSettings.MinimumPressure = BriteMex.Plugin.Immittance2.Configuration.MinimumPressure.Minus300;
            saved.TympDiagnosticProbeMeasurementSettings.SweepDirection = SweepDirection.Ascending;

            options.Initialize(saved);

            CollectionAssert.IsEmpty(_errors);
            var tymp = Settings<ITympMeasurementSettings>(TympMeasurementSettingsModelId.UniqueId);
            Assert.AreEqual(MeasurementType.ReflexScreening, tymp.MeasurementType);
            Assert.AreEqual(200, tymp.ScreeningProbeSettings.PumpSpeed);
            Assert.AreEqual(-300, tymp.ScreeningProbeSettings.MinimumPressure);
            // The screener's default UpwardDown is the validator's usual sweep, positive to negative.
            Assert.AreEqual(SweepDirection.Descending, tymp.ScreeningProbeSettings.SweepDirection);
            Assert.AreEqual(SweepDirection.Ascending, tymp.DiagnosticProbeSettings.SweepDirection);
            Assert.IsFalse(options.MeasurementSelection.UseTymp);
            Assert.AreEqual(TympSweepSpeed.TwoHundredDaPS, options.TympScreenerProbeMeasurementSettings.PumpSpeed);
        }

        /// <summary>
        /// The tymp screening screen's tymp and reflex buttons (331 TympButtonPanelVm): reflex
        /// screening switched on beside the tymp, then the tymp switched off.
        /// </summary>
        [Test]
        public void TheScreensButtonsSwitchReflexScreeningOnAndTheTympOff()
        {
            var container = _session.Container;
            var panel = new TympButtonPanelVm(container.Resolve<IGUIMessenger>(), container.Resolve<ISettingsRepository>(), container.Resolve<IDeviceDetailsProvider>(),
                null, OdsTrace.Instance.Logger, container.Resolve<IOnlineValues>());
            var tymp = Settings<ITympMeasurementSettings>(TympMeasurementSettingsModelId.UniqueId);

            panel.ToggleReflexMeasurementStateCommand.Execute(null);
            Assert.AreEqual(MeasurementType.TympAndReflex, tymp.MeasurementType);
            Assert.IsTrue(panel.ReflexButtonIsChecked && panel.TympButtonIsChecked);

            panel.ToggleTympMeasurementStateCommand.Execute(null);
            Assert.AreEqual(MeasurementType.ReflexScreening, tymp.MeasurementType);
            Assert.IsFalse(panel.TympButtonIsChecked);
            Assert.IsTrue(panel.ReflexButtonIsLocked);
            CollectionAssert.IsEmpty(_errors);
        }

        /// <summary>The manual tymp screen's pressure (331 ManualTympVm sends it as DesiredPressure).</summary>
        [Test]
        public void TheManualTympScreensPressureIsTheDesiredPressure()
        {
            Send(new SetManualTympMeasurementSettingsCommand(new TransactionId(), new Dictionary<ManualTympMeasurementSettingId, object>
                { { ManualTympMeasurementSettingId.DesiredPressure, -150 } }));

            CollectionAssert.IsEmpty(_errors);
            Assert.AreEqual(-150, Settings<IManualTympMeasurementSettings>(ManualTympMeasurementSettingsModelId.UniqueId).DesiredManualTympPressure);
        }

        /// <summary>
        /// The reflex threshold screen's level in automatic search (331 ReflexIpsiPanelVmThreshold)
        /// and the sequence dialog's threshold options (331 ReflexThresholdOptionsDialogVM).
        /// </summary>
        [Test]
        public void TheThresholdScreensLevelAndSequenceOptionsAreTheSettingsUsed()
        {
            Send(new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexThresholdMeasurementSettingId, object>
                { { ReflexThresholdMeasurementSettingId.AutoStimulusLevelNarrow, 95.0 } }));
            Send(new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexThresholdMeasurementSettingId, object>
            {
                { ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequence, true },
                { ReflexThresholdMeasurementSettingId.ThresholdCriterion, 0.05 },
                { ReflexThresholdMeasurementSettingId.StimulusStartLevelRtNoise, 80.0 },
            }));

            CollectionAssert.IsEmpty(_errors);
            var threshold = Settings<IReflexThresholdMeasurementSettings>(ReflexThresholdMeasurementSettingsModelId.UniqueId);
            Assert.AreEqual(95.0, threshold.GetStimulusStartLevel(false, false));
            Assert.AreEqual(80.0, threshold.GetStimulusStartLevel(false, true));
            Assert.AreEqual(0.05, threshold.ThresholdCriterion);
            Assert.IsTrue(threshold.IncludeContraThresholdInAutoSequence);
        }

        /// <summary>
        /// The reflex threshold options the kernel hands the threshold screen at start (456
        /// ReflexThresholdTm's options page over 458's adapter): a tone, the criterion and the
        /// verification, then read back by the options page.
        /// </summary>
        [Test]
        public void TheThresholdOptionsHandedOverAtStartAreTheSettingsUsed()
        {
            var options = new ReflexThresholdMeasurementSettings(new ReflexThresholdMeasurementSettingsAdapter());
            var saved = new ReflexThresholdMeasurementSettings();
            saved.ManualSignalType = BriteMex.Plugin.Immittance2.Configuration.ReflexSignalType.Freq2kHz;
            saved.ThresholdCriterion = 0.05;
            saved.ThresholdVerification = ThresholdVerification.AlwaysVerify;

            options.Initialize(saved);

            CollectionAssert.IsEmpty(_errors);
            var threshold = Settings<IReflexThresholdMeasurementSettings>(ReflexThresholdMeasurementSettingsModelId.UniqueId);
            Assert.AreEqual(ReflexSignalType.Freq2kHz, ((IReflexMeasurementSettings)threshold).ManualSignalType);
            Assert.AreEqual(BriteMex.Plugin.Immittance2.Configuration.ReflexSignalType.Freq2kHz, options.ManualSignalType);
            Assert.AreEqual(0.05, options.ThresholdCriterion);
            Assert.AreEqual(ThresholdVerification.AlwaysVerify, options.ThresholdVerification);
        }

        /// <summary>
        /// The threshold screen's signal (331 ReflexIpsiPanelVmThreshold) changed to one whose
        /// device ceiling is below the manual level: the model lowers the level, and the update event
        /// the screen reads carries the level the settings hold.
        /// </summary>
        [Test]
        public void TheManualLevelLoweredToTheCeilingReachesTheScreen()
        {
            var updates = new List<ReflexThresholdMeasurementSettingsUpdatedEvent>();
            _session.Container.Resolve<IGUIMessenger>().Register<ReflexThresholdMeasurementSettingsUpdatedEvent>(this, updates.Add);
            var threshold = Settings<IReflexThresholdMeasurementSettings>(ReflexThresholdMeasurementSettingsModelId.UniqueId);
            // Broadband noise and the 1 kHz tone have different ceilings in the device details (326).
            foreach (var signal in new[] { ReflexSignalType.BBN, ReflexSignalType.Freq1kHz })
                Send(new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexThresholdMeasurementSettingId, object>
                    { { ReflexThresholdMeasurementSettingId.ManualSignalType, signal } }));

            CollectionAssert.IsEmpty(_errors);
            var level = threshold.GetStimulusStartLevel(true, false);
            Assert.LessOrEqual(level, threshold.MaxAllowedStimulusLevel);
            Assert.AreEqual(level, updates.Last().GetManualStimulusLevel());
        }

        /// <summary>
        /// The sequence dialog's decay options (331 ReflexDecayOptionsDialogVM): its chosen tone sent
        /// as a list and as the auto stimulus, with the sides and the pause.
        /// </summary>
        [Test]
        public void TheDecayOptionsAreTheSettingsUsed()
        {
            Send(new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexDecayMeasurementSettingId, object>
            {
                { ReflexDecayMeasurementSettingId.PauseTime, 1.0 },
                { ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence, true },
                { ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence, true },
                { ReflexDecayMeasurementSettingId.SelectedStimulusTypes, new[] { ReflexSignalType.StimulusTone1000Hz } },
                { ReflexDecayMeasurementSettingId.AutoStimulus, new ReflexDecayAutoStimulus { AutoStimulus500Hz = false, AutoStimulus1000Hz = true } },
            }));

            CollectionAssert.IsEmpty(_errors);
            var decay = Settings<IReflexDecayMeasurementSettings>(ReflexDecayMeasurementSettingsModelId.UniqueId);
            Assert.IsTrue(decay.IncludeContraDecayInAutoSequence);
            Assert.AreEqual(new[] { ReflexSignalType.Freq1kHz }, decay.GetSignalTypesRd(true));
        }

        /// <summary>
        /// The reflex decay options the kernel hands the decay screen at start (456 ReflexDecayTm's
        /// options page over 458's adapter), the pump running during the stimulus.
        /// </summary>
        [Test]
        public void TheDecayOptionsHandedOverAtStartAreTheSettingsUsed()
        {
            var options = new ReflexDecayMeasurementSettings(new ReflexDecayMeasurementSettingsAdapter());
            var saved = new ReflexDecayMeasurementSettings();
            saved.PumpDuringStimulus = true;

            options.Initialize(saved);

            CollectionAssert.IsEmpty(_errors);
            Assert.IsTrue(Settings<IReflexDecayMeasurementSettings>(ReflexDecayMeasurementSettingsModelId.UniqueId).PumpDuringStimulus);
        }
    }
}
