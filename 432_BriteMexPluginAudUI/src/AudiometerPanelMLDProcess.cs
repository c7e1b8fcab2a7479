/*
 * Drives the MLD audiometer panel, which, unlike the ABLB, DLI and SISI panel processes, registers
 * no spin controls. CurrentSettings validates the settings, shows the first tone frequency and
 * then defers to the base class. GetSpecialText picks the notice the base shows when the test
 * cannot run, and PatientResponse forwards responder states to the panel.
 */
using System;
using System.Globalization;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class has the responsibility of handling the Mld panel
    /// </summary>
    public class AudiometerPanelMLDProcess : AudiometerPanelProcessBase
        {
        private IAudiometerPanelMLD audiometerPanel;
        /// <summary>
        /// Static, so each new instance overwrites the value shared across all instances.
        /// </summary>
        private static IToneSymbolProvider _toneSymbolProvider;
        public AudiometerPanelMLDProcess(IAudiometerPanelMLD audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, iFeatureLicenseControl licCntrl)
            : base(audiometerPanel, toneSymbolProvider, licCntrl)
                {
                _toneSymbolProvider = toneSymbolProvider;
            this.audiometerPanel = audiometerPanel;
            }

        public void PatientResponse (bool? leftResponderOn, bool? rightResponderOn)
            {
            this.audiometerPanel.PatientResponse(leftResponderOn, rightResponderOn);
            }
          
        public override void CurrentSettings(IMeasurementSettings measurementSettings, Data.Configuration.IConfiguration config)
            {
            // Both checks precede any panel call, so incomplete settings throw before the panel
            // changes; a null measurementSettings throws NullReferenceException.
            if (measurementSettings.MeasCond == null)
                {
                throw new ArgumentNullException("measurementSettings.MeasCond");
                }

            if (measurementSettings.TonePoint == null)
                {
                throw new ArgumentNullException("measurementSettings.TonePoint");
                }

            audiometerPanel.SetFrequency(measurementSettings.TonePoint.Freq1.ToString(CultureInfo.CurrentCulture));

            base.CurrentSettings(measurementSettings, config);
            }

        protected override SpecialText GetSpecialText(AudiometerTestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry)
            {
            string message = String.Empty;
            if (manualEntry)
                {
                message = AudiometerPanelProcessBase.TestString(testMode) + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(message, ReasonForSpecialText.ManualEntry);
                }
            // Null leads to the unsupported notice and false to the license notice. Example: Mld
            // mode on a controllable device with null gives UnsupportedHardware; with true it
            // gives None and an empty message.
            bool? isActive = FeatureLicenseControl.IsFeatureEnabled(ControledFeatures.Mld);

            if (testMode != AudiometerTestMode.Mld || !deviceCapabilities.CanBeControlled || !isActive.HasValue)
                {
                message = StringResource.Mld + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(message, ReasonForSpecialText.UnsupportedHardware);
                }

            if (isActive.Value == false)
                {
                message = StringResource.Mld + StringResource.NoLicense;
                return new SpecialText(message, ReasonForSpecialText.DisabledByLicense);
                }

            return new SpecialText(message, ReasonForSpecialText.None);
            }
        }
}
