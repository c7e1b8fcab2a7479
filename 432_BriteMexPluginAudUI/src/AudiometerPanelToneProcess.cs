/*
 * Feeds a pure-tone audiometer panel and forwards patient and possible patient responses to it. On
 * each settings update it sets the two-channel display and shows the first channel's frequency. It
 * then runs the shared base update and blanks the right label when no second intensity exists. The
 * special text stays empty for manual, reverse, unknown-while-connected, ABR, OAE and
 * troubleshooting modes, and names the current mode for any other mode.
 */
using System;
using System.Globalization;
using Audiogram = BriteMex.Data.Audiogram;
using License = BriteMex.License;
using SD = BriteMex.Drivers;
using SLL = BriteMex.LowLevelUtility;
using SP = BriteMex.Plugin;
using SPA = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public class AudiometerPanelToneProcess : AudiometerPanelProcessBase
    {
        private readonly IAudiometerPanelTone _audiometerPanelTone;

        public AudiometerPanelToneProcess(IAudiometerPanelTone audiometerPanel, IToneSymbolProvider toneSymbolProvider, License.iFeatureLicenseControl licCntrl) :
            base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            _audiometerPanelTone = audiometerPanel;
        }

        public void PatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            _audiometerPanelTone.PatientResponse(leftResponderOn, rightResponderOn);
        }

        internal void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            _audiometerPanelTone.PossiblyPatientResponse(leftResponderOn, rightResponderOn);
        }

        public override void CurrentSettings(SPA.IMeasurementSettings measurementSettings, Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            // Both null checks come before any panel change, so a missing part throws without
            // leaving the panel half updated.
            if (measurementSettings.MeasCond == null)
            {
                throw new ArgumentNullException("measurementSettings.MeasCond");
            }
            if (measurementSettings.TonePoint == null)
            {
                throw new ArgumentNullException("measurementSettings.TonePoint");
            }

            // Two channels are shown only when both channels carry a stimulus and the routing is
            // contralateral.
            _audiometerPanelTone.TwoChannels = measurementSettings.IsCh1Stimulus() && measurementSettings.IsCh2Stimulus() && MeasCondHelper.IsContralateralRouting(measurementSettings.MeasCond);

            int freq = measurementSettings.TonePoint.Freq1;
            // The frequency is formatted with the current culture for display.
            _audiometerPanelTone.Frequency(freq.ToString(CultureInfo.CurrentCulture), true);

            // The base update runs after TwoChannels and the frequency are set, and before the
            // right label check. This way a right label the base may set is still blanked when
            // Intensity2 is -32767.
            base.CurrentSettings(measurementSettings, config);

            if (measurementSettings.TonePoint.Intensity2 == -32767)
            {
                _audiometerPanelTone.SetLabelText(SLL.RightLeft.Right, string.Empty);
            }
        }

        protected override SpecialText GetSpecialText(SPA.AudiometerTestMode testMode, SPA.IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;
            // Speech is not in the list, so speech mode produces the other-mode text here.
            switch (testMode)
            {
                case AudiometerTestMode.Manual:
                case AudiometerTestMode.Reverse:
                case AudiometerTestMode.UnknownWhileConnected:
                case AudiometerTestMode.ABR:
                case AudiometerTestMode.OAE:
                case AudiometerTestMode.Troubleshooting:
                    break;
                default:
                    specialText = string.Format(StringResource.TheAudiometerIsInOtherMode, TestString(testMode));
                    break;
            }

            ReasonForSpecialText res = String.IsNullOrEmpty(specialText) ? ReasonForSpecialText.None : ReasonForSpecialText.OtherTestMode;

            return new SpecialText(specialText, res);
        }
    }
}
