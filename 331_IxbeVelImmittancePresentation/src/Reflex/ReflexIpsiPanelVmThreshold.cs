/*
 * View model for the reflex threshold ipsi panel. The constructor reads the threshold settings
 * once and sets up the stimulus level, signal type map, play button and contra availability from
 * them. User actions such as the ipsi toggle, signal type choice and stimulus level choice change
 * no local state. Each one sends a SetReflexThresholdMeasurementSettingsCommand through the
 * messenger. The panel changes only when a ReflexThresholdMeasurementSettingsUpdatedEvent comes
 * back, and that handler reads the threshold search mode and noise flag from the settings object
 * held since construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [RegisterType( typeof (IReflexIpsiPanelVmThreshold) )]
    public sealed class ReflexIpsiPanelVmThreshold : ReflexIpsiPanelVm, IReflexIpsiPanelVmThreshold
    {
        /// <summary>
        /// Used both to receive settings and hardware events and to send settings commands, so the
        /// same instance closes the loop.
        /// </summary>
        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// Fetched once in the constructor. HandleEvent and the command handlers read
        /// ThresholdSearch, IsReflexSignalTypeNoise and MaxAllowedStimulusLevel from this object,
        /// not from the event.
        /// </summary>
        private readonly IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;
        
        /// <summary>
        /// Becomes StimulusMaxLevel whenever the search is not manual; manual mode uses
        /// MaxAllowedStimulusLevel from the settings instead.
        /// </summary>
        private const int _autoThresholdSearchMaximumStimulusLevel = 95;


        public ReflexIpsiPanelVmThreshold( IGUIMessenger messenger, ISettingsRepository msRepo, IDialogService dialogService, IDeviceDetailsProvider deviceDetailsProvider,
            ILogger logger, IOnlineValues onlineValues ) : base( "Threshold" )
        {
            _messenger = messenger;
            _messenger.Register<ReflexThresholdMeasurementSettingsUpdatedEvent>( this, HandleEvent );

            _messenger.Register<HardwareInfoUpdatedEvent>( this, HandleEvent );

            // The explicit cast throws InvalidCastException if the repository returns settings of
            // another type for this id.
            _reflexThresholdMeasurementSettings = (IReflexThresholdMeasurementSettings) msRepo.GetSettings( ReflexThresholdMeasurementSettingsModelId.UniqueId );

            DeviceDetails = deviceDetailsProvider.DeviceDetails;

            IpsiSelected = (_reflexThresholdMeasurementSettings.ManualStimulusOutput).IsIpsi();

            SetIpsiCommand = new DelegateCommand<bool>( SetIpsiCommandExecute );

            // Must be set before the next line and SetStimulusMaxLevel, because both depend on the
            // manual or auto mode.
            IsManualMeasurement = (_reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual);
            double newStimulusLevel = ( _reflexThresholdMeasurementSettings.GetStimulusStartLevel( IsManualMeasurement, _reflexThresholdMeasurementSettings.IsReflexSignalTypeNoise ) );
            // The label is the level formatted with " dB"; for example, 85 gives "85 dB" and 82.5
            // gives "82.5 dB", with the decimal separator following the current culture.
            StimulusLevel = new KeyValuePair<double, string>( newStimulusLevel, string.Format( "{0} dB", newStimulusLevel ) );

            // Increment and maximum level are set before LoadStimulusLevels below builds the
            // selectable list.
            this.ManualStimulusIncrement = _reflexThresholdMeasurementSettings.StimulusIncrementLevel;
            this.SetStimulusMaxLevel();
            StimulusLevelChangedCommand = new DelegateCommand<SelectionChangedEventArgs>( StimulusLevelChangedCommandExecute );
            ReflexSignalTypeChangedCommand = new DelegateCommand<SelectionChangedEventArgs>( ReflexSignalTypeChangedCommandExecute );

            // Manual search starts the button in Stop, auto search in Play; HandleEvent applies
            // the same mapping when the search mode changes.
            var buttonVmConstructorInfo =
                PlayButtonVmConstructorInfo.GetInfoForReflexThreshold( ( (_reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual) ? PlayButtonStateEnum.Stop : PlayButtonStateEnum.Play ) );

            PlayButtonVm = new PlayButtonVm(_messenger, dialogService, buttonVmConstructorInfo, logger, onlineValues, msRepo, "No debug string");
            
            // Combo box items are these key/value pairs, which
            // ReflexSignalTypeChangedCommandExecute casts back to take the ReflexSignalType key.
            ReflexSignalTypes = new Dictionary<ReflexSignalType, string>
            {
                { ReflexSignalType.Narrow500Hz, StringResource._500Hz }, 
                { ReflexSignalType.Narrow1000Hz, StringResource._1000Hz }, 
                { ReflexSignalType.Narrow2000Hz, StringResource._2000Hz },
                { ReflexSignalType.Narrow4000Hz, StringResource._4000Hz }, 
                { ReflexSignalType.Broadband, StringResource.BBN },
                { ReflexSignalType.HiBand, StringResource.HBN },
                { ReflexSignalType.LoBand, StringResource.LBN }
                
            };

            SetSelectedReflexSignalType( _reflexThresholdMeasurementSettings.ManualSignalType );
            LoadStimulusLevels();

            this.ContraAvailable = IsContraAvailable( this.DeviceDetails.HardwareInfo );
        }

        /// <summary>
        /// IpsiSelected is not set here; it follows once the updated event carries
        /// ManualStimulusOutput. GetFrom turns the bool into the value stored under
        /// ManualStimulusOutput.
        /// </summary>
        private void SetIpsiCommandExecute( bool newValue )
        {
            var settingIdsAndValuesDictionary = new Dictionary<ReflexThresholdMeasurementSettingId, object>
            {
                { ReflexThresholdMeasurementSettingId.ManualStimulusOutput, newValue.GetFrom() }
            };

            // Each command is sent with a new TransactionId.
            var command = new SetReflexThresholdMeasurementSettingsCommand( new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                settingIdsAndValuesDictionary );
            _messenger.Send( command );
        }
        
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void ReflexSignalTypeChangedCommandExecute( SelectionChangedEventArgs e )
        {
            // WPF raises SelectionChanged with no added items when a selection is only removed;
            // nothing is sent in that case.
            if ( e.AddedItems.Count <= 0 )
            {
                return;
            }

            // Requires the bound items to be KeyValuePair<ReflexSignalType, string>, as built in
            // ReflexSignalTypes; another item type throws on the cast.
            var newValue = ( (KeyValuePair<ReflexSignalType, string>) e.AddedItems[0] ).Key;

            var settingIdsAndValuesDictionary = new Dictionary<ReflexThresholdMeasurementSettingId, object>
            {
                { ReflexThresholdMeasurementSettingId.ManualSignalType, newValue }
            };

            var command = new SetReflexThresholdMeasurementSettingsCommand( new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                settingIdsAndValuesDictionary );
            _messenger.Send( command );
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void StimulusLevelChangedCommandExecute( SelectionChangedEventArgs eventArgs )
        {
            if ( eventArgs.AddedItems.Count <= 0 )
            {
                return;
            }

            var newValue = ( (KeyValuePair<double, string>) eventArgs.AddedItems[0] ).Key;

            // Picks the setting to write. Manual search writes ManualStimulusLevel. Auto search
            // writes AutoStimulusLevelNoise for a noise signal type, otherwise
            // AutoStimulusLevelNarrow.
            var id = _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual
                ? ReflexThresholdMeasurementSettingId.ManualStimulusLevel 
                : _reflexThresholdMeasurementSettings.IsReflexSignalTypeNoise ? ReflexThresholdMeasurementSettingId.AutoStimulusLevelNoise : ReflexThresholdMeasurementSettingId.AutoStimulusLevelNarrow;
                
            var settingIdsAndValuesDictionary = new Dictionary<ReflexThresholdMeasurementSettingId, object>
            {
                { id, newValue }
            };

            var command = new SetReflexThresholdMeasurementSettingsCommand( new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                settingIdsAndValuesDictionary );
            _messenger.Send( command );
        }

        /// <summary>
        /// Each part of the event is optional, and only the parts present are applied. Whether the
        /// stimulus list must be rebuilt is collected along the way and acted on once at the end.
        /// </summary>
        private void HandleEvent( ReflexThresholdMeasurementSettingsUpdatedEvent ev )
        {
            bool reloadStimulusLevelList = false;
            var thresholdType = ev.GetThresholdSearch();
            
            if ( thresholdType.HasValue )
            {
                // Both the initial and the current button state follow the new mode, so a reset of
                // the button returns to the mode's state.
                this.PlayButtonVm.InitialButtonState = PlayButtonVm.ButtonState = thresholdType == ThresholdSearch.Manual ? PlayButtonStateEnum.Stop : PlayButtonStateEnum.Play;
                IsManualMeasurement = (thresholdType == ThresholdSearch.Manual);
                // Runs after IsManualMeasurement is updated, because UpdateStimulusLevel looks up
                // the start level for the current mode.
                reloadStimulusLevelList = UpdateStimulusLevel();
            }

            var manualStimulusOutput = ev.GetManualStimulusOutput();
            if ( manualStimulusOutput != null )
            {
                IpsiSelected =  manualStimulusOutput.Value.IsIpsi();
            }

            var autoLevelNarrow = ev.StimulusStartLevel();
            if ( autoLevelNarrow != null )
            {
                // A narrow start level is shown only for a narrow-band signal in auto search, and
                // only when it differs from the current level.
                if ( !_reflexThresholdMeasurementSettings.IsReflexSignalTypeNoise )
                {
                    if (StimulusLevel.Key != autoLevelNarrow.Value &&
                        _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Auto)
                    {
                        StimulusLevel = new KeyValuePair<double, string>(autoLevelNarrow.Value, string.Format("{0} dB", autoLevelNarrow.Value));
                    }
                }

                // Called whenever this part is present, even if the shown level did not change.
                SetBackGround();
            }

            var autoLevelNoise = ev.StimulusStartLevelNoise;
            if ( autoLevelNoise != null )
            {
                if ( _reflexThresholdMeasurementSettings.IsReflexSignalTypeNoise )
                {
                    if (StimulusLevel.Key != autoLevelNoise.Value &&
                        _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Auto)
                    {
                        StimulusLevel = new KeyValuePair<double, string>(autoLevelNoise.Value, string.Format("{0} dB", autoLevelNoise.Value));
                    }
                }

                SetBackGround();
            }

            var manualLevel = ev.GetManualStimulusLevel();
            if ( manualLevel != null )
            {
                // A manual level replaces the shown level only while the search is manual.
                if (StimulusLevel.Key != manualLevel.Value &&
                    _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual)
                    StimulusLevel = new KeyValuePair<double, string>(manualLevel.Value, string.Format("{0} dB", manualLevel.Value));
                SetBackGround();
            }

            var signalType = ev.GetManualSignalType();
            if ( signalType != null )
            {
                // A new signal type can switch between noise and narrow start levels, so the start
                // level is looked up again before the selection changes.
                reloadStimulusLevelList = UpdateStimulusLevel();
                SetSelectedReflexSignalType( signalType.Value );
                SetBackGround();
            }

            var stimulusIncrementLevel = ev.StimulusIncrementLevel;
            if ( stimulusIncrementLevel != null )
            {
                // A new increment changes the steps of the list, so it must be rebuilt.
                this.ManualStimulusIncrement = stimulusIncrementLevel.Value;
                reloadStimulusLevelList = true;
            }

            var maxLevel = ev.GetMaxAllowedStimulusLevel();
            // Only the presence of this part matters; SetStimulusMaxLevel reads the value from the
            // settings object.
            if ( maxLevel != null )
            {
                reloadStimulusLevelList = true;
            }

            if (!reloadStimulusLevelList) return;
            // The maximum is set before the list is rebuilt, so the new list uses the current
            // limit.
            this.SetStimulusMaxLevel();
            LoadStimulusLevels();
        }

        /// <summary>
        /// For example, manual search with MaxAllowedStimulusLevel 120 gives a maximum of 120, and
        /// auto search gives 95 whatever the settings hold.
        /// </summary>
        private void SetStimulusMaxLevel()
        {
            if ( this.IsManualMeasurement )
            {
                StimulusMaxLevel = _reflexThresholdMeasurementSettings.MaxAllowedStimulusLevel;
            }
            else
            {
                StimulusMaxLevel = _autoThresholdSearchMaximumStimulusLevel;
            }
        }

        /// <summary>
        /// Returns true only if the level changed. With the current level at 80 and a start level
        /// of 85, the level becomes "85 dB" and the result is true; if both are 85, the result is
        /// false. The doubles are compared exactly.
        /// </summary>
        private bool UpdateStimulusLevel()
        {
            double autoLevelNarrow = ( _reflexThresholdMeasurementSettings.GetStimulusStartLevel( IsManualMeasurement, _reflexThresholdMeasurementSettings.IsReflexSignalTypeNoise ) );
            if ( autoLevelNarrow != StimulusLevel.Key )
            {
                StimulusLevel = new KeyValuePair<double, string>( autoLevelNarrow, string.Format( "{0} dB", autoLevelNarrow ) );
                return true;
            }

            return false;
        }
    }

}
