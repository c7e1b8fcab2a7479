/*
 * Drives the ABLB audiometer panel. The constructor stores the panel and hooks its four spin
 * controls. Each spin control is forwarded as one SpinUpDownEvent naming the side and direction.
 * CurrentSettings checks the measurement settings, writes the first tone frequency to the panel
 * and then hands over to the base class. GetSpecialText tells the base which notice, if any, to
 * show instead of the test, and PatientResponse passes responder states straight to the panel.
 */
using System;
using System.Globalization;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class has the responsibility of handling the Ablb panel
    /// </summary>
    public class AudiometerPanelABLBProcess : AudiometerPanelProcessBase
        {
        private IAudiometerPanelABLB audiometerPanel;
        /// <summary>
        /// Static, so each construction overwrites the one value shared by all instances of this
        /// class.
        /// </summary>
        private static IToneSymbolProvider _toneSymbolProvider;

        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        internal event EventHandler<EventArgs<LowLevelUtility.RightLeftUpDown>> SpinUpDownEvent = delegate { };

        public AudiometerPanelABLBProcess(IAudiometerPanelABLB audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, iFeatureLicenseControl licCntrl)
            : base(audiometerPanel, toneSymbolProvider, licCntrl)
                {
                _toneSymbolProvider = toneSymbolProvider;
            this.audiometerPanel = audiometerPanel;
            // Each registration pairs a side with a flag: false goes to a decrease handler and
            // true to an increase handler, giving four distinct side-and-direction combinations.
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
            // Both checks run before any panel call, so an incomplete settings object leaves the
            // panel untouched; a null measurementSettings itself fails here with
            // NullReferenceException rather than ArgumentNullException.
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
            // A null result counts as unsupported below, not as unlicensed; only an explicit false
            // yields the license notice. Example: Ablb mode on a controllable device gives
            // DisabledByLicense with false, and None with an empty message with true.
            bool? isActive = FeatureLicenseControl.IsFeatureEnabled(ControledFeatures.Ablb);

            if (testMode != AudiometerTestMode.Ablb || !deviceCapabilities.CanBeControlled || !isActive.HasValue)
                {
                message = StringResource.Ablb + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(message, ReasonForSpecialText.UnsupportedHardware);
                }

            if (isActive.Value == false)
                {
                message = StringResource.NoLicense + StringResource.Ablb;
                return new SpecialText(message, ReasonForSpecialText.DisabledByLicense);
                }

            return new SpecialText(message, ReasonForSpecialText.None);
            }

        #region Spin Up/Downs
        private void SpinUpDownLeft_Increased(object sender, EventArgs<bool> e)
            {
            // The bool payload of the panel event is ignored; only which handler fired decides the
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
