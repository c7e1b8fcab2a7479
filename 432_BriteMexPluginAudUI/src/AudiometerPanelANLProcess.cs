/*
 * Adapts an ANL audiometer panel to the shared panel process. It sends VU meter levels to the
 * panel's two meters according to the configured stimulus side. It blanks the right label when no
 * second intensity is set, and it reports a special text whenever the audiometer is not in speech
 * mode.
 */
using System;
using SLL = BriteMex.LowLevelUtility;
using SPA = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    internal class AudiometerPanelANLProcess : AudiometerPanelProcessBase
    {
        private readonly IAudiometerPanelANL audiometerPanel;

        public AudiometerPanelANLProcess(IAudiometerPanelANL audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, License.iFeatureLicenseControl licCntrl) :
            base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            this.audiometerPanel = audiometerPanel;
        }

        /// <summary>
        /// Channel 1 goes to the first meter slot only when the service configuration places the
        /// stimulus on the left; otherwise the two levels are swapped before they reach the panel.
        /// </summary>
        public void VuMeter(float dbCh1, float dbCh2)
        {
            if (Logic.AudService.Instance.Configuration.PlaceStimulusToLeft)
            {
                audiometerPanel.VuMeter(dbCh1, dbCh2);
            }
            else
            {
                audiometerPanel.VuMeter(dbCh2, dbCh1);
            }
        }

        public override void CurrentSettings(SPA.IMeasurementSettings measurementSettings, Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            base.CurrentSettings(measurementSettings, config);

            // -32767 marks an unset second intensity. The check runs after the base update, so any
            // right label the base may have set ends up cleared.
            if (measurementSettings.SpeechPoint.Intensity2 == -32767)
            {
                audiometerPanel.SetLabelText(BriteMex.LowLevelUtility.RightLeft.Right, string.Empty);
            }
        }

        protected override SpecialText GetSpecialText(SPA.AudiometerTestMode testMode, SPA.IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;
            if (testMode != SPA.AudiometerTestMode.Speech)
            {
                specialText = string.Format(StringResource.TheAudiometerIsInOtherMode, TestString(testMode));
            }

            // The reason is derived from the text: any non-empty text means another test mode is
            // active.
            ReasonForSpecialText res = String.IsNullOrEmpty(specialText) ? ReasonForSpecialText.None : ReasonForSpecialText.OtherTestMode;

            return new SpecialText(specialText, res);
        }
    }
}
