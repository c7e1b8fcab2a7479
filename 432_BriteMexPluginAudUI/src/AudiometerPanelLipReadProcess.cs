/*
 * Drives the lip-read panel. It forwards VU levels in a channel order chosen by the configuration,
 * toggles the on-screen controls and silent mode, and pushes score fields to the panel through
 * write-only properties. It also turns the panel's four spin listeners into one SpinUpDownEvent
 * that carries side and direction. The score counter is hidden at construction and shown only
 * while the play state is Running or Surveying. GetSpecialText checks manual entry, then
 * availability, then the licence value.
 */
using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using TestMode = BriteMex.Plugin.Aud.AudiometerTestMode;

namespace BriteMex.Plugin.Aud.UI
{
    public class AudiometerPanelLipReadProcess : AudiometerPanelProcessBase
    {
        /// <summary>
        /// Every write-only property and VuMeter forwards to this panel, so nothing is stored in
        /// this class.
        /// </summary>
        private IAudiometerPanelLipRead audiometerPanel;

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does not throw a
        /// null reference.
        /// </summary>
        internal event EventHandler<EventArgs<RightLeftUpDown>> SpinUpDownEvent = (sender, e) => { };
        internal AudiometerPanelLipReadProcess(IAudiometerPanelLipRead audiometerPanel, IToneSymbolProvider toneSymbolProvider, iFeatureLicenseControl licCntrl) : base(audiometerPanel, toneSymbolProvider, licCntrl)
        {
            this.audiometerPanel = audiometerPanel;
            // Kept hidden until CurrentSettings sees a running or surveying state.
            CounterVisibility = false;

            // One listener is registered per side and direction: true is paired with the handlers
            // that raise Up values, false with those that raise Down.
            audiometerPanel.AddSpinUpDownEventListener(new EventHandler<Plugin.EventArgs<bool>>(SpinUpDownLeft_Decreased), RightLeft.Left, false);
            audiometerPanel.AddSpinUpDownEventListener(new EventHandler<Plugin.EventArgs<bool>>(SpinUpDownLeft_Increased), RightLeft.Left, true);
            audiometerPanel.AddSpinUpDownEventListener(new EventHandler<Plugin.EventArgs<bool>>(SpinUpDownRight_Decreased), RightLeft.Right, false);
            audiometerPanel.AddSpinUpDownEventListener(new EventHandler<Plugin.EventArgs<bool>>(SpinUpDownRight_Increased), RightLeft.Right, true);
        }

        public void VuMeter(IConfiguration config, float dbCh1, float dbCh2)
        {
            // Only a value of true passes the channels in order; otherwise they are swapped, e.g.
            // dbCh1 = -10 and dbCh2 = -20 gives VuMeter(-20, -10).
            if (config.PlaceStimulusToLeft == true)
            {
                audiometerPanel.VuMeter(dbCh1, dbCh2);
            }
            else
            {
                audiometerPanel.VuMeter(dbCh2, dbCh1);
            }
        }

        internal void ShowOrHideOnScreenControls(bool showOnScreenControls, bool enableSilentMode)
        {
            audiometerPanel.ControlsVisible = showOnScreenControls;
            // One flag sets silent mode on both sides at once.
            audiometerPanel.LeftEnableSilentMode = audiometerPanel.RightEnableSilentMode = enableSilentMode;
        }

        protected override SpecialText GetSpecialText(TestMode testMode, IDeviceCapabilities deviceCapabilities, bool manualEntry)
        {
            string specialText = string.Empty;

            // Returns before the licence is queried, so manual entry wins over every other reason.
            if (manualEntry)
            {
                specialText = StringResource.LipRead + AudStringResources.UnsupportedManualEntryText;
                return new SpecialText(specialText, ReasonForSpecialText.ManualEntry);
            }

            bool? licensed = FeatureLicenseControl.IsFeatureEnabled(ControledFeatures.LipRead);
            // Lip reading is offered only in the speech test mode its screen sets; any other mode
            // shares the external-app text with an unknown licence and an uncontrollable device,
            // before the licence value itself is checked.
            if (licensed == null || testMode != TestMode.Speech || !deviceCapabilities.CanBeControlled)
            {
                specialText = StringResource.LipRead + StringResource.UnsupportedSpecialTestText;
                return new SpecialText(specialText, ReasonForSpecialText.ExternalApp);
            }
            else if (!(bool)licensed)
            {
                specialText = StringResource.NoLicense + StringResource.LipRead;
                return new SpecialText(specialText, ReasonForSpecialText.NotLicensed);
            }
            else
                return new SpecialText(specialText, ReasonForSpecialText.None);
        }

        public override void CurrentSettings(IMeasurementSettings measurementSettings, IConfiguration config)
        {
            base.CurrentSettings(measurementSettings, config);
            // Recomputed on every settings update, so any other play state hides the counter
            // again.
            CounterVisibility = measurementSettings.PlayState == MeasurementState.Running || measurementSettings.PlayState == MeasurementState.Surveying;
        }

        // Lip Read additions to the audiometer panel
        public bool CounterVisibility { set { audiometerPanel.ShowLipReadCounter = value; } }
        /// <summary>
        /// Like the score setters below, this has no getter, and each value is handed straight to
        /// the panel.
        /// </summary>
        internal int NumberOfWordsCurrentlyScored
        {
            set { audiometerPanel.NumberOfLipReadWordsCurrentlyScored = value; }
        }

        internal int NumberOfScorableWords
        {
            set { audiometerPanel.TotalNumberOfScorableLipReadWords = value; }
        }

        internal int ScorePercentage
        {
            set { audiometerPanel.LipReadScorePercentage = value; }
        }

        internal string CurrentListName
        {
            set { audiometerPanel.CurrentLipReadListName = value; }
        }

        // Eventhandlers for the Spinup/Spindown events

        void SpinUpDownLeft_Increased(object sender, Plugin.EventArgs<bool> e)
        {
            // The bool payload is ignored; the original sender is passed on and only the side and
            // direction are encoded.
            SpinUpDownEvent(sender, new EventArgs<RightLeftUpDown>(RightLeftUpDown.LeftUp));
        }

        void SpinUpDownLeft_Decreased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new EventArgs<RightLeftUpDown>(RightLeftUpDown.LeftDown));
        }

        void SpinUpDownRight_Increased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new EventArgs<RightLeftUpDown>(RightLeftUpDown.RightUp));
        }

        void SpinUpDownRight_Decreased(object sender, Plugin.EventArgs<bool> e)
        {
            SpinUpDownEvent(sender, new EventArgs<RightLeftUpDown>(RightLeftUpDown.RightDown));
        }
    }
}
