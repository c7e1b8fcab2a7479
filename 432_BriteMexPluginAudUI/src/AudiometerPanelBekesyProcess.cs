/*
 * Adapts the tone panel process for the Bekesy test. After the base tone settings are applied, it
 * hides the panel symbols unless BekesyFreqControl is OFF, then sets the warning text from the
 * tone settings. GetSpecialText picks one message and reason in a fixed order: manual entry first,
 * then an unknown licence or an uncontrollable device, then a denied licence. If none of these
 * apply, it returns empty text with reason None.
 */
using BriteMex.License;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public class AudiometerPanelBekesyProcess : AudiometerPanelToneProcess
    {
        private readonly IAudiometerPanelTone _audiometerPanelTone;

        public BekesyFreqControl BekesyFreqControl { get; set; }
        internal AudiometerPanelBekesyProcess(IAudiometerPanelTone audiometerPanel, IToneSymbolProvider toneSymbolProvider, iFeatureLicenseControl licCntrl) : base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            _audiometerPanelTone = audiometerPanel;
        }

        public override void CurrentSettings(IMeasurementSettings measurementSettings, IConfiguration config)
        {
            base.CurrentSettings(measurementSettings, config);
            // Runs after the base call, so the hide is the last symbol change made here; any value
            // other than OFF hides the symbols.
            if (BekesyFreqControl != BekesyFreqControl.OFF) _audiometerPanelTone.HideSymbols();
            TestModalityUtil.SetWarningTextFromTone(_audiometerPanelTone, measurementSettings, false);
        }

        protected override SpecialText GetSpecialText(AudiometerTestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;

            // Checked before the licence query, so a manual entry reports ManualEntry even when
            // the feature is unlicensed.
            if (manualEntry)
            {
                specialText = StringResource.Bekesy + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(specialText, ReasonForSpecialText.ManualEntry);
            }

            // The nullable result maps to three branches: null, false and true.
            bool? licensed = FeatureLicenseControl.IsFeatureEnabled(ControledFeatures.BekesyTone);
            //If unknown license status, it means that it cannot be controlled externally
            if (!licensed.HasValue || !deviceCapabilities.CanBeControlled)
            {
                // A licensed feature on a device that cannot be controlled also ends here, with
                // the test name placed before the unsupported text.
                specialText = StringResource.Bekesy + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(specialText, ReasonForSpecialText.ExternalApp);
            }
            //The case is that license check failed - return text about missing license
            else if (!licensed.Value)
            {
                // The word order here is the reverse of the other branches: the no-licence text
                // comes first, then the test name.
                specialText = StringResource.NoLicense + StringResource.Bekesy;
                return new SpecialText(specialText, ReasonForSpecialText.NotLicensed);
            }
            else
                return new SpecialText(specialText, ReasonForSpecialText.None);
        }
    }
}
