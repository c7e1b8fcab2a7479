/*
 * Drives a QuickSIN audiometer panel. It turns the panel's four spin up/down buttons into a single
 * SpinUpDownEvent that carries side and direction, and exposes the panel's word and list counters
 * as properties. The counter display starts hidden and is shown again only when a settings update
 * reports a paused or muted QuickSIN play state. GetSpecialText checks manual entry first, then
 * test mode, device control and whether a license answer exists, and only then whether the license
 * is granted.
 */
using System;
using SLL = BriteMex.LowLevelUtility;
using SP = BriteMex.Plugin;
using SPA = BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    public class AudiometerPanelQuickSINProcess : AudiometerPanelProcessBase
    {
        private IAudiometerPanelQuickSIN audiometerPanel;

        /// <summary>
        /// Initialised with an empty delegate so the handlers below can raise it without a null
        /// check, even when nobody has subscribed.
        /// </summary>
        internal event EventHandler<SP.EventArgs<SLL.RightLeftUpDown>> SpinUpDownEvent = delegate { };

        public AudiometerPanelQuickSINProcess(IAudiometerPanelQuickSIN audiometerPanel, IToneSymbolProvider toneSymbolProvider, int moduleId, License.iFeatureLicenseControl licCntrl) :
            base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            this.audiometerPanel = audiometerPanel;

            // Stays hidden until CurrentSettings sees a paused or muted QuickSIN state.
            CounterVisibility = false;

            // The bool selects the increase (true) or decrease (false) button of that side. Each
            // handler maps its button to one RightLeftUpDown value.
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Decreased, SLL.RightLeft.Left, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownLeft_Increased, SLL.RightLeft.Left, true);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Decreased, SLL.RightLeft.Right, false);
            audiometerPanel.AddSpinUpDownEventListener(SpinUpDownRight_Increased, SLL.RightLeft.Right, true);
        }

        internal void ShowOrHideOnScreenControls(bool showOnScreenControls, bool enableSilentMode)
        {
            audiometerPanel.ControlsVisible = showOnScreenControls;
            // Both sides get the same silent-mode flag.
            audiometerPanel.LeftEnableSilentMode = audiometerPanel.RightEnableSilentMode = enableSilentMode;
        }

        public void VuMeter(Plugin.Aud.Data.Configuration.IConfiguration config, float dbCh1, float dbCh2)
        {
            // The stimulus side is read from the configuration passed in, not from the service's
            // configuration. When the stimulus is not on the left, the two levels are swapped.
            if (config.PlaceStimulusToLeft)
            {
                audiometerPanel.VuMeter(dbCh1, dbCh2);
            }
            else
            {
                audiometerPanel.VuMeter(dbCh2, dbCh1);
            }
        }

        protected override SpecialText GetSpecialText(SPA.AudiometerTestMode testMode, SPA.IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;
            // Manual entry rules out QuickSIN before the license is even queried.
            if (manualEntry)
            {
                specialText = AudStringResources.QuickSIN + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(specialText, ReasonForSpecialText.Unsupported);
            }

            // A null result is handled like an unsupported mode below. False means there is an
            // answer but the feature is not licensed.
            var QuickSinLic = base.FeatureLicenseControl.IsFeatureEnabled(License.ControledFeatures.QuickSIN);

            if (testMode != AudiometerTestMode.Speech || !deviceCapabilities.CanBeControlled || !QuickSinLic.HasValue)
            {
                specialText = StringResource.QuickSIN + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(specialText, ReasonForSpecialText.OtherTestMode);
            }
            if (!QuickSinLic.Value)
            {
                specialText = StringResource.NoLicense + StringResource.QuickSIN;
                return new SpecialText(specialText, ReasonForSpecialText.NoLicense);
            }
            // Empty text with reason None leaves the panel free for the test.
            return new SpecialText(specialText, ReasonForSpecialText.None);
        }

        public override void CurrentSettings(SPA.IMeasurementSettings measurementSettings, Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            base.CurrentSettings(measurementSettings, config);

            // Any other play state hides the counter again.
            CounterVisibility = measurementSettings.PlayState == MeasurementState.QuickSinPaused || measurementSettings.PlayState == MeasurementState.QuickSinMuted;
        }

        /// <summary>
        /// Write-only; it only forwards the value to the panel's counter visibility.
        /// </summary>
        private bool CounterVisibility
        {
            set
            {
                audiometerPanel.ShowQuickSinCounter = value;
            }
        }

        internal int NumberOfWordsCurrentlyScored
        {
            get { return audiometerPanel.NumberOfQuickSinWordsCurrentlyScored; }
            set { audiometerPanel.NumberOfQuickSinWordsCurrentlyScored = value; }
        }

        internal int NumberOfScorableWords
        {
            get { return audiometerPanel.TotalNumberOfScorableQuickSinWords; }
            set { audiometerPanel.TotalNumberOfScorableQuickSinWords = value; }
        }

        internal int CurrentListIndex
        {
            get { return audiometerPanel.CurrentQuickSinListIndex; }
            set { audiometerPanel.CurrentQuickSinListIndex = value; }
        }

        internal int TotalNumberOfLists
        {
            get { return audiometerPanel.TotalNumberOfQuickSinLists; }
            set { audiometerPanel.TotalNumberOfQuickSinLists = value; }
        }

        private void SpinUpDownLeft_Increased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new SP.EventArgs<SLL.RightLeftUpDown>(SLL.RightLeftUpDown.LeftUp));
        }

        private void SpinUpDownLeft_Decreased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new SP.EventArgs<SLL.RightLeftUpDown>(SLL.RightLeftUpDown.LeftDown));
        }

        private void SpinUpDownRight_Increased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new SP.EventArgs<SLL.RightLeftUpDown>(SLL.RightLeftUpDown.RightUp));
        }

        private void SpinUpDownRight_Decreased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new SP.EventArgs<SLL.RightLeftUpDown>(SLL.RightLeftUpDown.RightDown));
        }
    }
}
