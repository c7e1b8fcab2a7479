/*
 * Drives the tinnitus panel. CurrentSettings switches the frequency display between a noise label
 * and the tone frequency according to the signal on the stimulus channel. It then runs the base
 * update and sets the warning text from the settings. GetSpecialText checks no test mode, only
 * manual entry, license state and device control, and two response methods forward definite and
 * possible patient responses to the panel.
 */
using System;
using BriteMex.License;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class has the responsibility of calling the right method on the tinnitus pane.
    /// </summary>
    public class AudiometerPanelTinnitusProcess : AudiometerPanelProcessBase
        {
        private readonly IAudiometerPanelTinnitus _audiometerPanel;

        /// <summary>
        /// Internal and, unlike the other panel processes, takes no module id.
        /// </summary>
        internal AudiometerPanelTinnitusProcess(IAudiometerPanelTinnitus audiometerPanel, IToneSymbolProvider toneSymbolProvider, iFeatureLicenseControl licCntrl)
            : base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            _audiometerPanel = audiometerPanel;
        }

        public void PatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            _audiometerPanel.PatientResponse(leftResponderOn, rightResponderOn);
        }

        internal void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            _audiometerPanel.PossiblyPatientResponse(leftResponderOn, rightResponderOn);
        }

        public override void CurrentSettings(IMeasurementSettings measurementSettings, Data.Configuration.IConfiguration config)
        {
            // Validation precedes every panel call, so a settings object lacking MeasCond or
            // TonePoint changes nothing on the panel.
            if (measurementSettings.MeasCond == null)
            {
                throw new ArgumentNullException("measurementSettings.MeasCond");
            }

            if (measurementSettings.TonePoint == null)
            {
                throw new ArgumentNullException("measurementSettings.TonePoint");
            }

            // A noise signal on the stimulus channel shows a noise label in place of a frequency
            // and hides the up and down buttons, since there is no tone frequency to step.
            if (MeasurementSettingsHelper.GetValueSignal(measurementSettings, MeasCondHelper.GetStimulusChannel(measurementSettings.MeasCond)) == Plugin.Aud.Signal.Noise)
            {
                _audiometerPanel.Frequency(StringResource.WN, false);
                _audiometerPanel.SetButtonVisibility(ButtonId.UpButton, false);
                _audiometerPanel.SetButtonVisibility(ButtonId.DownButton, false);
            }
            else
            {
                // Buttons are made visible again on every non-noise update, undoing the noise
                // branch when the signal changes back to a tone.
                _audiometerPanel.SetButtonVisibility(ButtonId.UpButton, true);
                _audiometerPanel.SetButtonVisibility(ButtonId.DownButton, true);

                _audiometerPanel.Frequency(measurementSettings.TonePoint.Freq1.ToString(), true);
            }

            base.CurrentSettings(measurementSettings, config);

            // Called after base.CurrentSettings, so it is the final write to the panel in this
            // update.
            TestModalityUtil.SetWarningTextFromTinnitus(_audiometerPanel, measurementSettings);

        }

        protected override SpecialText GetSpecialText(AudiometerTestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string message = String.Empty;
            if (manualEntry)
            {
                // The manual entry notice names the tinnitus test directly instead of using
                // TestString for the mode.
                message = Aud.AudStringResources.Tinnitus + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(message, ReasonForSpecialText.ManualEntry);
            }

            // Null means unsupported and false means unlicensed. For example, a controllable
            // device with null still gives UnsupportedHardware because the HasValue check comes
            // first.
            var isActive = FeatureLicenseControl.IsFeatureEnabled(BriteMex.License.ControledFeatures.Tinnitus);

            if (isActive.HasValue == false || deviceCapabilities.CanBeControlled == false)
            {
                message = Aud.AudStringResources.Tinnitus + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(message, ReasonForSpecialText.UnsupportedHardware);
            }

            if (isActive.Value == false)
            {
                message = Aud.AudStringResources.Tinnitus + StringResource.NoLicense;
                return new SpecialText(message, ReasonForSpecialText.DisabledByLicense);
            }

            return new SpecialText(message, ReasonForSpecialText.None);
        }
    }
}
