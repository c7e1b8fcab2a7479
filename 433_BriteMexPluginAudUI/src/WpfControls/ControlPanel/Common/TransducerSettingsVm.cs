/*
 * Drives the transducer selectors for two channels. It keeps each channel's selected transducer,
 * works out which transducer buttons are usable, and decides whether the multi-speaker check box
 * is shown and enabled. The configuration update stores the configuration and, while connected,
 * takes the insert-phone and bone-conductor choices from the advanced transducer setup. The
 * measurement-settings update takes them from MeasCond instead, but only when the delta touches a
 * channel's transducer or either choice. Both paths end in SetTransducerState, which needs an
 * earlier configuration update; clicks change no selection here but raise commands and wait for
 * the settings to return.
 */
using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class TransducerSettingsVm : UpdateControlViewModelBase
    {
        /// <summary>
        /// These two choices come from whichever update last set them and are passed to every
        /// VerifyTransducer call.
        /// </summary>
        private InsertPhoneSelection _insertPhoneSelection;
        private BoneConductorSelection _boneSelection;
        /// <summary>
        /// Stays null until the first configuration update, and SetTransducerState does nothing
        /// while it is null.
        /// </summary>
        private IConfiguration _config;

        #region Properties

        public TransducerSelection SelectedTransducerChannel1
        {
            get { return GetValue<TransducerSelection>("SelectedTransducerChannel1"); }
            set { SetValue("SelectedTransducerChannel1", value); }
        }

        public TransducerSelection SelectedTransducerChannel2
        {
            get { return GetValue<TransducerSelection>("SelectedTransducerChannel2"); }
            set { SetValue("SelectedTransducerChannel2", value); }
        }

        public bool IsPhoneEnabled
        {
            get { return GetValue<bool>("IsPhoneEnabled"); }
            set { SetValue("IsPhoneEnabled", value); }
        }
        
        public bool IsInsertPhoneEnabled
        {
            get { return GetValue<bool>("IsInsertPhoneEnabled"); }
            set { SetValue("IsInsertPhoneEnabled", value); }
        }

        public bool IsHFPhoneEnabled
        {
            get { return GetValue<bool>("IsHFPhoneEnabled"); }
            set { SetValue("IsHFPhoneEnabled", value); }
        }
        
        public bool IsBoneEnabled
        {
            get { return GetValue<bool>("IsBoneEnabled"); }
            set { SetValue("IsBoneEnabled", value); }
        }

        public bool IsBoneVisible
        {
            get { return GetValue<bool>("IsBoneVisible"); }
            set { SetValue("IsBoneVisible", value); }
        }
                        
        public bool IsSoundFieldEnabled
        {
            get { return GetValue<bool>("IsSoundFieldEnabled"); }
            set { SetValue("IsSoundFieldEnabled", value); }
        }

        public bool UseMultiSpeaker
        {
            get { return GetValue<bool>("UseMultiSpeaker"); }
            set { SetValue("UseMultiSpeaker", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [special test enabled]. When this is true, the MultiSpeaker check box is
        /// hidden so the user cannot change it.
        /// </summary>
        public bool SpecialTestEnabled
        {
            get { return GetValue<bool>("SpecialTestEnabled"); }
            private set { SetValue("SpecialTestEnabled", value); }
        }
        public bool IsMultiSpeakerCheckBoxEnabled
        {
            get { return GetValue<bool>("IsMultiSpeakerCheckBoxEnabled"); }
            set { SetValue("IsMultiSpeakerCheckBoxEnabled", value); }           
        }

        public bool IsMultiSpeakerCheckBoxVisible
        {
            get { return GetValue<bool>("IsMultiSpeakerCheckBoxVisible"); }
            set { SetValue("IsMultiSpeakerCheckBoxVisible", value); }
        }

        public ICommand MultiSpeakerClickCommand
        {
            get { return GetValue<ICommand>("MultiSpeakerClickCommand"); }
            set { SetValue("MultiSpeakerClickCommand", value); }
        }

        public ICommand TransducerSelectionChannel1ClickCommand
        {
            get { return GetValue<ICommand>("TransducerSelectionChannel1ClickCommand"); }
            set { SetValue("TransducerSelectionChannel1ClickCommand", value); }
        }

        public ICommand TransducerSelectionChannel2ClickCommand
        {
            get { return GetValue<ICommand>("TransducerSelectionChannel2ClickCommand"); }
            set { SetValue("TransducerSelectionChannel2ClickCommand", value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// By default the bone option is shown and special-test mode is off; the Bekesy channel
        /// panel passes false and true.
        /// </summary>
        public TransducerSettingsVm(bool showBone = true, bool specialTestEnabled = false)
        {
            MultiSpeakerClickCommand = new DelegateCommand(ExecuteMultiSpeakerClickCommand);

            TransducerSelectionChannel1ClickCommand = new DelegateCommand<TransducerSelection>(ExecuteTransducerChannel1ChangedClickCommand);
            TransducerSelectionChannel2ClickCommand = new DelegateCommand<TransducerSelection>(ExecuteTransducerChannel2ChangedClickCommand);

            IsBoneVisible = showBone;

            SpecialTestEnabled = specialTestEnabled;
        }

        #endregion

        #region Event handling

        private void SetMultiSpeakerVisibility(IConfiguration config)
        {
            // In special-test mode the check box stays hidden whatever the configuration says;
            // otherwise it is hidden only when the current TM is TM5000.
            if (SpecialTestEnabled)
            {
                IsMultiSpeakerCheckBoxVisible = false;
                return;
            }

            IsMultiSpeakerCheckBoxVisible = config.RuntimeState.CurrentTM != TM.TM5000;
        }

        public override void UpdateControl(IConfiguration config)
        {
            // Stored first so that SetTransducerState, here or in a later measurement-settings
            // update, can read it.
            _config = config;

            base.UpdateControl(config);

            // Visibility is worked out on every configuration update, connected or not.
            SetMultiSpeakerVisibility(config);

            // While not connected, the cached choices, the check-box enabled flag and all
            // transducer enabled flags keep their previous values.
            if (config.RuntimeState.ConnectionState == ConnectionState.Connected)
            {
                _insertPhoneSelection = config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone;
                _boneSelection = config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor;

                // The check box is enabled when at least one of these five extended speaker
                // transducers is available, and disabled otherwise.
                if (config.IsTransducerAvailable(Transducers.EXTENDED_SPEAKER_ARRAY) ||
                    config.IsTransducerAvailable(Transducers.EXTENDED_CLOSE_FAR_SPEAKERS) ||
                    config.IsTransducerAvailable(Transducers.EXTENDED_CLOSE_SPEAKER_ARRAY) ||
                    config.IsTransducerAvailable(Transducers.EXTENDED_CLOSE_SPEAKER_OPTION) ||
                    config.IsTransducerAvailable(Transducers.EXTENDED_SPEAKER_OPTION))
                {
                    IsMultiSpeakerCheckBoxEnabled = true;
                }
                else
                {
                    IsMultiSpeakerCheckBoxEnabled = false;
                }

                SetTransducerState();
            }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
           
            // Set when either channel needs refreshing, so the transducer states are recomputed at
            // most once per update.
            bool updateHardware = false;

            // Besides a Channel1 transducer change, a changed bone-conductor or insert-phone
            // choice also refreshes this channel and the one below. For example, a delta that only
            // changes the bone conductor re-reads both channels and sets updateHardware.
            if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Channel1) ||
                         MeasurementSettingsHelper.NewValueBoneConductor(deltaMeasSettings) ||
                         MeasurementSettingsHelper.NewValueInsertPhone(deltaMeasSettings))
            {
                updateHardware = true;
                var transducer = MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel.Channel1);
                SelectedTransducerChannel1 = transducer;
            }

            if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel.Channel2) ||
                         MeasurementSettingsHelper.NewValueBoneConductor(deltaMeasSettings) ||
                         MeasurementSettingsHelper.NewValueInsertPhone(deltaMeasSettings))
            {
                updateHardware = true;
                var transducer = MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel.Channel2);
                SelectedTransducerChannel2 = transducer;
            }


            // The multi-speaker flag is read from the delta rather than from measSettings, and it
            // does not trigger the hardware refresh.
            if (MeasurementSettingsHelper.NewValueUseMultiSpeaker(deltaMeasSettings))
            {
                UseMultiSpeaker = MeasurementSettingsHelper.GetValueUseMultiSpeaker(deltaMeasSettings);                 
            }

            if (updateHardware)
            {
                // These overwrite any choices taken from the advanced transducer setup, so the
                // latest update of either kind wins.
                _insertPhoneSelection = measSettings.MeasCond.InsertPhoneSelection;
                _boneSelection = measSettings.MeasCond.BoneConductorSelection;
                SetTransducerState();
            }
        }

        private void SetTransducerState()
        {
            // All enabled flags stay unchanged until a configuration with device capabilities has
            // arrived.
            if (_config == null || _config.RuntimeState.DeviceCapabilities == null)
            { 
                return;
            }

            // Each flag comes from the same check with the same inputs, including manual entry and
            // the feature license controller. Only the transducer being asked about differs.
            IsPhoneEnabled = MeasurementSettingsHelper.VerifyTransducer(_insertPhoneSelection, _boneSelection, TransducerSelection.TransducerPhone, _config, _config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
            IsInsertPhoneEnabled = MeasurementSettingsHelper.VerifyTransducer(_insertPhoneSelection, _boneSelection, TransducerSelection.TransducerUpperPhone, _config, _config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
            IsHFPhoneEnabled = MeasurementSettingsHelper.VerifyTransducer(_insertPhoneSelection, _boneSelection, TransducerSelection.TransducerHighFrequencyPhone, _config, _config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
            IsBoneEnabled = MeasurementSettingsHelper.VerifyTransducer(_insertPhoneSelection, _boneSelection, TransducerSelection.TransducerBoneConductor, _config, _config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
                      
            IsSoundFieldEnabled = MeasurementSettingsHelper.VerifyTransducer(_insertPhoneSelection, _boneSelection, TransducerSelection.TransducerSoundField, _config, _config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
        }


        #endregion

        #region Command

        private void ExecuteMultiSpeakerClickCommand()
        {
            // Requests the opposite of the current flag; UseMultiSpeaker itself changes only when
            // a later delta reports the new value.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetMultiSpeaker, !UseMultiSpeaker)));
        }

        private void ExecuteTransducerChannel1ChangedClickCommand(TransducerSelection transducerSelection)
        {
            // The channel travels with the selection, so one command ID serves both channels;
            // SelectedTransducerChannel1 is not set here.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.TransducerChanged, transducerSelection, Channel.Channel1)));
        }

        private void ExecuteTransducerChannel2ChangedClickCommand(TransducerSelection transducerSelection)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.TransducerChanged, transducerSelection, Channel.Channel2)));
        }

        #endregion

    }

}
