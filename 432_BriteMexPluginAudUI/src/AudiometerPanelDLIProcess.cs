/*
 * Drives the DLI audiometer panel. The constructor keeps the panel and subscribes to its left and
 * right spin controls, and each spin control is re-raised as a single SpinUpDownEvent carrying
 * side and direction. CurrentSettings validates the settings, shows the first tone frequency and
 * defers to the base class. GetSpecialText chooses the notice the base shows when the test cannot
 * run, and PatientResponse forwards responder states to the panel.
 */
using System;
using System.Globalization;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class has the responsibility of handling the Dli panel
    /// </summary>
    public class AudiometerPanelDLIProcess : AudiometerPanelProcessBase
        {
        private IAudiometerPanelDLI audiometerPanel;
        /// <summary>
        /// Static, so every new instance replaces the value seen by all instances of this class.
        /// </summary>
        private static IToneSymbolProvider _toneSymbolProvider;

        /// <summary>
        /// Initialised with an empty delegate, so invoking it without subscribers is safe from a
        /// null reference.
        /// </summary>
        internal event EventHandler<EventArgs<LowLevelUtility.RightLeftUpDown>> SpinUpDownEvent = delegate { };

        public AudiometerPanelDLIProcess(IAudiometerPanelDLI audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, iFeatureLicenseControl licCntrl)
            : base(audiometerPanel, toneSymbolProvider, licCntrl)
                {
                _toneSymbolProvider = toneSymbolProvider;
            this.audiometerPanel = audiometerPanel;
            // False routes to the decrease handler and true to the increase handler, once per
            // side, so each of the four spin directions has its own handler.
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Decreased, LowLevelUtility.RightLeft.Left, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Increased, LowLevelUtility.RightLeft.Left, true);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Decreased, LowLevelUtility.RightLeft.Right, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Increased, LowLevelUtility.RightLeft.Right, true);
            }

        public void PatientResponse (bool? leftResponderOn, bool? rightResponderOn)
            {
            this.audiometerPanel.PatientResponse(leftResponderOn, rightResponderOn);
            }

        public override void CurrentSettings(IMeasurementSettings measurementSettings, Data.Configuration.IConfiguration config)
            {
            // Validation happens before the panel is touched, so missing MeasCond or TonePoint
            // throws with no partial update; a null measurementSettings throws
            // NullReferenceException instead.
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
            // Null and false are handled differently: null falls into the unsupported case with a
            // wrong test mode or an uncontrollable device, false into the license case. Example:
            // Dli mode, controllable device, true gives None with an empty message.
            bool? isActive = FeatureLicenseControl.IsFeatureEnabled(BriteMex.License.ControledFeatures.Dli);

            if (testMode != AudiometerTestMode.Dli || !deviceCapabilities.CanBeControlled || !isActive.HasValue)
                {
                message = StringResource.Dli + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(message, ReasonForSpecialText.UnsupportedHardware);
                }

            if (isActive.Value == false)
                {
                message = StringResource.Dli + StringResource.NoLicense;
                return new SpecialText(message, ReasonForSpecialText.DisabledByLicense);
                }

            return new SpecialText(message, ReasonForSpecialText.None);
            }

        #region Spin Up/Downs
        private void SpinUpDownLeft_Increased(object sender, EventArgs<bool> e)
            {
            // The event arguments from the panel are not read; the handler itself fixes side and
            // direction.
            this.SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.LeftUp));
            }

        private void SpinUpDownLeft_Decreased(object sender, EventArgs<bool> e)
            {
            this.SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.LeftDown));
            }

        private void SpinUpDownRight_Increased(object sender, EventArgs<bool> e)
            {
            this.SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.RightUp));
            }
        
        private void SpinUpDownRight_Decreased(object sender, EventArgs<bool> e)
            {
            this.SpinUpDownEvent(sender, new EventArgs<LowLevelUtility.RightLeftUpDown>(LowLevelUtility.RightLeftUpDown.RightDown));
            }
        #endregion Spin Up/Downs
        }
}
