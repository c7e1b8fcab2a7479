/*
 * Drives the latency variant of the reflex panel. The constructor loads the current latency
 * settings into the base-class selections and builds the stimulus level list. The commands send
 * SetReflexLatencyMeasurementSettingsCommand messages, each holding one changed setting.
 * HandleEvent then applies whatever fields the returning
 * ReflexLatencyMeasurementSettingsUpdatedEvent carries. In this class the level step is read only
 * in the constructor and never taken from update events, so a rebuild on a new maximum keeps the
 * step read at construction.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.UIElements;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType(typeof(IReflexIpsiPanelVmLatency))]
    public class ReflexIpsiPanelVmLatency : ReflexIpsiPanelVm, IReflexIpsiPanelVmLatency
    {
        private readonly IGUIMessenger _messenger;
        private readonly IReflexLatencyMeasurementSettings _reflexLatencyMeasurementSettings;

        /// <summary>
        /// ReflexSignalTypes must exist before SetSelectedReflexSignalType looks up the label.
        /// StimulusLevel, the step and the maximum must all be set before LoadStimulusLevels reads
        /// them.
        /// </summary>
        public ReflexIpsiPanelVmLatency(IGUIMessenger messenger, ISettingsRepository msRepo, IDialogService dialogService, IDeviceDetailsProvider deviceDetailsProvider, ILogger logger, IOnlineValues onlineValues)
            : base("Latency")
        {
            _messenger = messenger;
            _messenger.Register<ReflexLatencyMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<HardwareInfoUpdatedEvent>(this, HandleEvent);
            // If the repository returns an object that is not IReflexLatencyMeasurementSettings,
            // the as cast yields null and the reads below throw.
            _reflexLatencyMeasurementSettings = msRepo.GetSettings(ReflexLatencyMeasurementSettingsModelId.UniqueId) as IReflexLatencyMeasurementSettings;
            DeviceDetails = deviceDetailsProvider.DeviceDetails;
            IsManualMeasurement = true;

            PlayButtonVm = new PlayButtonVm(_messenger, dialogService, new PlayButtonVmConstructorInfo(PlayButtonStateEnum.Stopped), logger, onlineValues, msRepo);
            SetIpsiCommand = new DelegateCommand<bool>(SetIpsiCommandExecute);
            ReflexSignalTypeChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ReflexSignalTypeChangedCommandExecute);
            StimulusLevelChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(StimulusLevelChangedCommandExecute);            
            
            ReflexSignalTypes = new Dictionary<ReflexSignalType, string>
            {
                { ReflexSignalType.Narrow500Hz, StringResource._500Hz },
                { ReflexSignalType.Narrow1000Hz, StringResource._1000Hz }
            };

            SetSelectedReflexSignalType(_reflexLatencyMeasurementSettings.ManualSignalType);
            StimulusLevel = new KeyValuePair<double, string>(_reflexLatencyMeasurementSettings.ManualStimulusLevel, String.Format("{0} dB", _reflexLatencyMeasurementSettings.ManualStimulusLevel));
            ManualStimulusIncrement = _reflexLatencyMeasurementSettings.StimulusIncrementLevel;
            StimulusMaxLevel = _reflexLatencyMeasurementSettings.MaxAllowedStimulusLevel;
            IpsiSelected = _reflexLatencyMeasurementSettings.ManualStimulusOutput.IsIpsi();
            // Builds levels from 50 dB to the maximum and snaps the stored level, e.g. step 2 and
            // max 100 give 50, 52, … 100, and a stored 85 becomes 84.
            LoadStimulusLevels();          
            ContraAvailable = IsContraAvailable(DeviceDetails.HardwareInfo);
        }

        /// <summary>
        /// Each getter returns null when the event lacks that setting, so only carried fields are
        /// applied. No step is read from the event, so only a new maximum triggers a rebuild.
        /// </summary>
        private void HandleEvent(ReflexLatencyMeasurementSettingsUpdatedEvent ev)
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
                // Replaced only when the key differs; the label formats the nullable directly, so
                // 95 gives "95 dB". The background is rechecked either way, and a level above 100
                // turns it to the warning value.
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

            // Only the presence of a new maximum matters; the value is re-read from
            // _reflexLatencyMeasurementSettings, which must already hold it. Lowering the max to
            // 90 with step 5 rebuilds 50 … 90, but a level of 100 stays 100 because the level is
            // only snapped, not clamped.
            var maxAllowedLevel = ev.GetMaxAllowedStimulusLevel();
            if (maxAllowedLevel != null)
            {
                reloadSignals = true;
            }

            if (reloadSignals == true)
            {
                StimulusMaxLevel = _reflexLatencyMeasurementSettings.MaxAllowedStimulusLevel;
                LoadStimulusLevels();
            }
        }

        /// <summary>
        /// Requests only ManualStimulusOutput, converted from the bool by GetFrom, under a fresh
        /// TransactionId; IpsiSelected follows when HandleEvent sees the update.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void SetIpsiCommandExecute(bool newValue)
        {
            var dict = new Dictionary<ReflexLatencyMeasurementSettingId, object> { { ReflexLatencyMeasurementSettingId.ManualStimulusOutput, newValue.GetFrom() } };
            SetReflexLatencyMeasurementSettingsCommand command = new SetReflexLatencyMeasurementSettingsCommand(new TransactionId(), dict);
            _messenger.Send(command);
        }

        /// <summary>
        /// ReflexSignal is not set here; HandleEvent sets it when an update carrying
        /// ManualSignalType arrives.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ReflexSignalTypeChangedCommandExecute(SelectionChangedEventArgs e)
        {
            // Only the first added item is read. An empty selection change sends nothing.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            ReflexSignalType signalType = ((KeyValuePair <ReflexSignalType, string>)e.AddedItems[0]).Key;
            var dict = new Dictionary<ReflexLatencyMeasurementSettingId, object> { { ReflexLatencyMeasurementSettingId.ManualSignalType, signalType } };
            SetReflexLatencyMeasurementSettingsCommand command = new SetReflexLatencyMeasurementSettingsCommand(new TransactionId(), dict);
            _messenger.Send(command);
        }

        /// <summary>
        /// Checks the pick against the stored setting rather than the panel's StimulusLevel, so
        /// choosing the level the settings already hold sends no command. Otherwise only
        /// ManualStimulusLevel is requested, with a fresh TransactionId.
        /// </summary>
        void StimulusLevelChangedCommandExecute(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var stimulusLevel = (KeyValuePair<double, string>)e.AddedItems[0];
                if (_reflexLatencyMeasurementSettings.ManualStimulusLevel != stimulusLevel.Key)
                {
                    var dict = new Dictionary<ReflexLatencyMeasurementSettingId, object> { { ReflexLatencyMeasurementSettingId.ManualStimulusLevel, stimulusLevel.Key } };
                    SetReflexLatencyMeasurementSettingsCommand command = new SetReflexLatencyMeasurementSettingsCommand(new TransactionId(), dict);
                    _messenger.Send(command);
                }
            }
        }
    }
}
