/*
 * Drives a per-channel transducer chooser with an air-conduction, a bone-conduction and a
 * sound-field choice. The air-conduction button stands for whichever air transducer is current,
 * held in AcTransducer. That value comes from the configuration and is resynced from the
 * measurement settings when air output is active. Clicks raise a ChangeOutput command for this
 * instance's channel, while SelectedTransducer follows only settings updates. Applying a
 * configuration also recomputes which of the three choices are enabled, from device capabilities,
 * the advanced transducer setup and licensing.
 */
using System;

using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    public class TransducerTypeSettingsControlVm : UpdateControlViewModelBase
    {
        #region Fields

        IConfiguration _config;

        #endregion
        #region Constructor
        /// <summary>
        /// DD45HDA582 is only a starting value, which the configuration update overwrites. showBone
        /// fixes the bone-conduction button's visibility for the object's lifetime.
        /// </summary>
        public TransducerTypeSettingsControlVm(Channel channel, bool showBone = true)
        {
            AcTransducer = TransducerSelection.DD45HDA582;

            Channel = channel;

            IsBcTransducerVisible = showBone;

            TransducerClickedCommand = new DelegateCommand<TransducerSelection>(TransducerClickedCommandExecuted);
        }
        #endregion
        #region MyRegion

        /// <summary>
        /// Stores the configuration and applies it at once through the configuration overload
        /// below, which dereferences it, so config must not be null.
        /// </summary>
        internal void SetConfiguration(IConfiguration config)
        {
            _config = config;

            UpdateControl(_config);
        }

        #endregion
        #region Properties
        public Channel Channel
        {
            get;
            private set;
        }

        #region Commands

        public System.Windows.Input.ICommand TransducerClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("TransducerClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("TransducerClickedCommand", value); }
        }

        #endregion
        #region Binding Properties

        public TransducerSelection SelectedTransducer
        {
            get { return GetValue<TransducerSelection>("SelectedTransducer"); }
            set { SetValue<TransducerSelection>("SelectedTransducer", value); }
        }

        public TransducerSelection AcTransducer
        {
            get { return GetValue<TransducerSelection>("AcTransducer"); }
            set { SetValue<TransducerSelection>("AcTransducer", value); }
        }

        public bool IsAcTranducerEnabled
        {
            get { return GetValue<bool>("IsAcTranducerEnabled"); }
            set { SetValue<bool>("IsAcTranducerEnabled", value); }
        }

        public bool IsBcTranducerEnabled
        {
            get { return GetValue<bool>("IsBcTranducerEnabled"); }
            set { SetValue<bool>("IsBcTranducerEnabled", value); }
        }

        public bool IsBcTransducerVisible
        {
            get { return GetValue<bool>("IsBcTransducerVisible"); }
            private set { SetValue<bool>("IsBcTransducerVisible", value); }
        }

        public bool IsSfTranducerEnabled
        {
            get { return GetValue<bool>("IsSfTranducerEnabled"); }
            set { SetValue<bool>("IsSfTranducerEnabled", value); }
        }

        #endregion
        #endregion
        #region Implementation

        /// <summary>
        /// Any of the three air-conduction values is replaced by AcTransducer, so the button sends
        /// the configured air transducer. For example, with AcTransducer set to DD450TDH39, a click
        /// carrying DD45HDA582 sends ChangeOutput with DD450TDH39 for this Channel. Other
        /// transducers pass through as given.
        /// </summary>
        void TransducerClickedCommandExecuted(TransducerSelection value)
        {
            if (value == TransducerSelection.DD45HDA582 || value == TransducerSelection.DD450TDH39 || value == TransducerSelection.DD450 )
            {
                value = AcTransducer;
            }

            EventArgs<CPCommandDescriptor> args = new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(CPCommandID.ChangeOutput, value, Channel));

            RaiseCommand(args);
        }


        /// <summary>
        /// Acts only when the delta flags a new transducer for this Channel; SelectedTransducer is
        /// then read from the full settings.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            if (MeasurementSettingsHelper.NewValueTransducer(deltaMeasSettings, Channel))
            {
                TransducerSelection value;

                // When the first signal output is an air transducer, AcTransducer is aligned with
                // it, so the air button and later clicks use the transducer actually in use.
                if (MeasCondHelper.IsAir(measSettings.MeasCond.SignalOutput1))
                {
                    TransducerSelection acTransducer = AcTransducer;
                    TransducerSelection siTransducer = EnumUtil.GetTransducer(measSettings.MeasCond.SignalOutput1);

                    if(acTransducer != siTransducer)
                    {
                        AcTransducer = siTransducer;
                    }
                }

                value = MeasurementSettingsHelper.GetValueTransducer(measSettings, Channel);

                SelectedTransducer = value;
            }
        }

        /// <summary>
        /// With manual entry the air transducer comes from the MEACTransducer setting; otherwise it
        /// comes from T2ACTransducer. The enable flags are verified afterwards because the air
        /// check uses the updated AcTransducer.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);

            TransducerSelection newSelection = (config.GeneralMeasurementSettings.ManualEntry) ?
                config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer :
                config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer;

            if(AcTransducer != newSelection)
            {
                AcTransducer = newSelection;
            }

            VerifyTransducers(config, AudService.Instance.FeatureLicenseCntrl);
        }

        void VerifyTransducers(IConfiguration config, BriteMex.License.iFeatureLicenseControl licenseControl)
        {
            // Without device capabilities, the three enable flags keep their previous values.
            if(config.RuntimeState.DeviceCapabilities == null)
            {
                return; 
            }

            IsAcTranducerEnabled = IsTransducerEnabled(config, licenseControl, AcTransducer);
            IsBcTranducerEnabled = IsTransducerEnabled(config, licenseControl, TransducerSelection.BoneConductor);
            IsSfTranducerEnabled = IsTransducerEnabled(config, licenseControl, TransducerSelection.SoundField1);
        }

        /// <summary>
        /// The answer comes from VerifyTransducer, given the insert-phone and bone-conductor
        /// entries of the advanced transducer setup, the manual-entry flag and the licence control.
        /// </summary>
        bool IsTransducerEnabled(IConfiguration config, BriteMex.License.iFeatureLicenseControl licenseControl, TransducerSelection transducer)
        {
            return MeasurementSettingsHelper.VerifyTransducer(
                config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone,
                config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor,
                transducer, config, config.GeneralMeasurementSettings.ManualEntry, licenseControl); 
        }
        #endregion
    }
}
