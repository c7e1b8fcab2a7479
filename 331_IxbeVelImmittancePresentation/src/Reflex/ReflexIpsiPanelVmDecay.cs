/*
 * Drives the decay variant of the reflex panel through a request and confirm loop with the
 * settings store. The constructor reads the current decay settings once, fills the base-class
 * selections and builds the level list. The commands never change the panel; they send
 * SetReflexDecayMeasurementSettingsCommand messages carrying only the changed setting. The panel
 * catches up when ReflexDecayMeasurementSettingsUpdatedEvent arrives: HandleEvent applies each
 * field present in the event and rebuilds the level list when the step or the maximum changed.
 */
using System;
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ExternalPort.Interface;
using System.Collections.Generic;
using IxbeVel.Immittance.UIElements;
using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType(typeof(IReflexIpsiPanelVmDecay))]
    public sealed class ReflexIpsiPanelVmDecay : ReflexIpsiPanelVm, IReflexIpsiPanelVmDecay
    {
        private readonly IGUIMessenger _messenger;
        private readonly IReflexDecayMeasurementSettings _reflexDecayMeasurementSettings;

        /// <summary>
        /// Order matters: DeviceDetails is assigned before the hardware handler is registered.
        /// ReflexSignalTypes precedes SetSelectedReflexSignalType, and the level, step and maximum
        /// are all set before LoadStimulusLevels reads them.
        /// </summary>
        public ReflexIpsiPanelVmDecay(IGUIMessenger messenger, ISettingsRepository msRepo, IDialogService dialogService, IDeviceDetailsProvider deviceDetailsProvider, ILogger logger, IOnlineValues onlineValues)
            : base("Decay")
        {
            _messenger = messenger;
            DeviceDetails = deviceDetailsProvider.DeviceDetails;
            IsManualMeasurement = true;
            _messenger.Register<ReflexDecayMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<HardwareInfoUpdatedEvent>(this, HandleEvent);

            // If the repository returns an object that is not IReflexDecayMeasurementSettings, the
            // as cast yields null and the reads below throw.
            _reflexDecayMeasurementSettings = msRepo.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId) as IReflexDecayMeasurementSettings;

            PlayButtonVm = new PlayButtonVm(_messenger, dialogService, new PlayButtonVmConstructorInfo(PlayButtonStateEnum.Stopped), logger, onlineValues, msRepo);
            SetIpsiCommand = new DelegateCommand<bool>(SetIpsiCommandExecute);
            ReflexSignalTypeChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ReflexSignalTypeChangedCommandExecute);
            StimulusLevelChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(StimulusLevelChangedCommandExecute);

            ReflexSignalTypes = new Dictionary<ReflexSignalType, string>
            {
                { ReflexSignalType.Narrow500Hz, StringResource._500Hz },
                { ReflexSignalType.Narrow1000Hz, StringResource._1000Hz }
            };

            SetSelectedReflexSignalType(_reflexDecayMeasurementSettings.ManualSignalType);
            StimulusLevel = new KeyValuePair<double, string>(_reflexDecayMeasurementSettings.ManualStimulusLevel, String.Format("{0} dB", _reflexDecayMeasurementSettings.ManualStimulusLevel));
            ManualStimulusIncrement = _reflexDecayMeasurementSettings.StimulusIncrementLevel;
            StimulusMaxLevel = _reflexDecayMeasurementSettings.MaxAllowedStimulusLevel;
            IpsiSelected = _reflexDecayMeasurementSettings.ManualStimulusOutput.IsIpsi();
            ContraAvailable = IsContraAvailable(DeviceDetails.HardwareInfo);

            LoadStimulusLevels();
        }

        /// <summary>
        /// ReflexSignal is not set here; HandleEvent sets it when an update carrying the signal
        /// type arrives.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ReflexSignalTypeChangedCommandExecute(SelectionChangedEventArgs e)
        {
            // Only the first added item is read. A selection change with no added item sends
            // nothing.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            ReflexSignalType signalType = ((KeyValuePair<ReflexSignalType, string>)e.AddedItems[0]).Key;
            var dict = new Dictionary<ReflexDecayMeasurementSettingId, object> { { ReflexDecayMeasurementSettingId.ManualSignalType, signalType} };
            SetReflexDecayMeasurementSettingsCommand command = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), dict);
            _messenger.Send(command);
        }

        /// <summary>
        /// Compares the picked level with the stored setting, not with the panel's StimulusLevel,
        /// so picking 85 while the settings hold 85 sends nothing. StimulusLevel is not set here;
        /// HandleEvent sets it from the returning update.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void StimulusLevelChangedCommandExecute(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var stimulusLevel = (KeyValuePair<double, string>)e.AddedItems[0];
                if (_reflexDecayMeasurementSettings.ManualStimulusLevel != stimulusLevel.Key)
                {
                    var dict = new Dictionary<ReflexDecayMeasurementSettingId, object> { { ReflexDecayMeasurementSettingId.ManualStimulusLevel, stimulusLevel.Key } };
                    SetReflexDecayMeasurementSettingsCommand command = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), dict);
                    _messenger.Send(command);
                }
            }
        }

        /// <summary>
        /// Each request gets a fresh TransactionId and carries only ManualStimulusOutput, converted
        /// from the bool by GetFrom; IpsiSelected changes only when HandleEvent sees the resulting
        /// update.
        /// </summary>
        private void SetIpsiCommandExecute(bool newValue)
        {
            var dict = new Dictionary<ReflexDecayMeasurementSettingId, object> { { ReflexDecayMeasurementSettingId.ManualStimulusOutput, newValue.GetFrom() } };
            SetReflexDecayMeasurementSettingsCommand command = new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), dict);
            _messenger.Send(command);
        }

        /// <summary>
        /// Each getter returns null when the event does not carry that setting, so every block
        /// applies only the fields the event holds.
        /// </summary>
        private void HandleEvent(ReflexDecayMeasurementSettingsUpdatedEvent ev)
        {
            bool reloadSignals = false;

            var stimulusOutput = ev.GetManualStimulusOutput();
            if (stimulusOutput != null)
            {
                // Any output other than Ipsi clears IpsiSelected.
                IpsiSelected = (stimulusOutput == IxbeVel.Immittance.Interface.Reflex.StimulusOutput.Ipsi) ? true : false;
            }

            var newStimulusLevel = ev.GetManualStimulusLevel();
            if (newStimulusLevel != null)
            {
                // The pair is replaced only when the key differs, and the label formats the
                // nullable itself, so 90 becomes "90 dB". The background is rechecked either way.
                if (StimulusLevel.Key != newStimulusLevel.Value)
                {
                    StimulusLevel = new KeyValuePair<double, string>(newStimulusLevel.Value, string.Format("{0} dB", newStimulusLevel));
                }
                SetBackGround();
            }

            var newSignalType = ev.GetManualSignalType();
            if (newSignalType != null)
            {
                SetSelectedReflexSignalType(newSignalType.Value);
                SetBackGround();
            }

            // A new step marks the list for rebuilding. For example, going from 5 to 10 dB with
            // level 85 gives 50, 60, … and snaps the level to 80. The snapped level is not sent
            // back as a command.
            var newStimulusIncrementLevel = ev.StimulusIncrementLevel;
            if (newStimulusIncrementLevel != null)
            {
                ManualStimulusIncrement = newStimulusIncrementLevel.Value;
                reloadSignals = true;
                SetBackGround();
            }

            // Only the presence of a new maximum is used; the value is read from
            // _reflexDecayMeasurementSettings below, which must already hold it when the event is
            // handled.
            var maxAllowedLevel = ev.GetMaxAllowedStimulusLevel();
            if (maxAllowedLevel != null)
            {
                reloadSignals = true;
            }

            // LoadStimulusLevels runs once even when both the step and the maximum changed in the
            // same event.
            if (reloadSignals == true)
            {
                StimulusMaxLevel = _reflexDecayMeasurementSettings.MaxAllowedStimulusLevel;
                LoadStimulusLevels();
            }

        }
    }
}
