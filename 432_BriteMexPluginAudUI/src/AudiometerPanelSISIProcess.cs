/*
 * Drives the SISI audiometer panel. The constructor stores the panel under its SISI interface and
 * hooks the left and right spin controls, and each spin control is republished as one
 * SpinUpDownEvent naming side and direction. CurrentSettings validates the settings, shows the
 * first tone frequency and defers to the base. GetSpecialText decides which notice replaces the
 * test, and PatientResponse forwards responder states.
 */
using System;
using System.Globalization;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class has the responsibility of calling the right method on the Sisi pane.
    /// </summary>
    public class AudiometerPanelSISIProcess : AudiometerPanelProcessBase
        {
        /// <summary>
        /// The empty default delegate lets the handlers raise it even when nobody has subscribed.
        /// </summary>
        internal event EventHandler<EventArgs<LowLevelUtility.RightLeftUpDown>> SpinUpDownEvent = delegate { };
        /// <summary>
        /// Held as the SISI interface so SetFrequency and PatientResponse are available; the base
        /// receives the same object.
        /// </summary>
        private readonly IAudiometerPanelSISI _audiometerPanelSisi;

        public AudiometerPanelSISIProcess(IAudiometerPanelSISI audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, iFeatureLicenseControl licCntrl)
            : base(audiometerPanel, toneSymbolProvider, licCntrl)
                {
            _audiometerPanelSisi = audiometerPanel;
            // The flag picks the direction, false to a decrease handler and true to an increase
            // handler, registered once for each side.
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Decreased, LowLevelUtility.RightLeft.Left, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Increased, LowLevelUtility.RightLeft.Left, true);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Decreased, LowLevelUtility.RightLeft.Right, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Increased, LowLevelUtility.RightLeft.Right, true);
            }

        public void PatientResponse (bool? leftResponderOn, bool? rightResponderOn)
            {
            _audiometerPanelSisi.PatientResponse(leftResponderOn, rightResponderOn);
            }

        public override void CurrentSettings (IMeasurementSettings measurementSettings, Data.Configuration.IConfiguration config)
            {
            // Validation precedes the panel update, so incomplete settings throw before anything
            // is shown; a null measurementSettings throws NullReferenceException instead.
            if (measurementSettings.MeasCond == null)
                {
                throw new ArgumentNullException("measurementSettings.MeasCond");
                }

            if (measurementSettings.TonePoint == null)
                {
                throw new ArgumentNullException("measurementSettings.TonePoint");
                }

            _audiometerPanelSisi.SetFrequency (measurementSettings.TonePoint.Freq1.ToString(CultureInfo.CurrentCulture));

            base.CurrentSettings (measurementSettings, config);
            }


        protected override SpecialText GetSpecialText(AudiometerTestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry)
            {
            string message = String.Empty;
            if (manualEntry)
                {
                message = AudiometerPanelProcessBase.TestString(testMode) + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(message, ReasonForSpecialText.ManualEntry);
                }
            // Only an explicit false gives the license notice; null is treated like a wrong test
            // mode or an uncontrollable device. Example: Sisi mode, controllable device, true
            // gives None with an empty message.
            bool? isActive = FeatureLicenseControl.IsFeatureEnabled(ControledFeatures.SISI);

            if (testMode != AudiometerTestMode.Sisi || !deviceCapabilities.CanBeControlled || !isActive.HasValue)
                {
                message = StringResource.Sisi + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(message, ReasonForSpecialText.UnsupportedHardware);
                }

            if (isActive.Value == false)
                {
                message = StringResource.NoLicense + StringResource.Sisi;
                return new SpecialText(message, ReasonForSpecialText.DisabledByLicense);
                }

            return new SpecialText(message, ReasonForSpecialText.None);
            }

        #region Spin Up/Downs

        private void SpinUpDownLeft_Increased(object sender, EventArgs<bool> e)
            {
            // The bool in the incoming arguments is not used; the handler chosen at registration
            // sets the direction.
            SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.LeftUp));
            }

        private void SpinUpDownLeft_Decreased(object sender, EventArgs<bool> e)
            {
            SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.LeftDown));
            }

        private void SpinUpDownRight_Increased(object sender, EventArgs<bool> e)
            {
            SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.RightUp));
            }

        private void SpinUpDownRight_Decreased(object sender, EventArgs<bool> e)
            {
            SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.RightDown));
            }

        #endregion Spin Up/Downs
        }
}
