/*
 * Drives the loudness scaling audiometer panel from test events and from explicit update calls.
 * The constructor subscribes to the singleton event handler. The score counter label then shows
 * completed/total runs on play and on score-and-continue, and hides on stop; if an event arrives
 * on another thread, the work is moved onto the panel's dispatcher. The configuration overload of
 * UpdateControl stores the configuration and chooses which parts of the panel to show from the
 * device and the license. The measurement overload pushes the live stimulus level and frequency.
 * Both overloads finish in the same warning logic, which reads the stored configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first. So would BriteMex.Plugin.Action (101) for the delegate Action.
    using Visibility = System.Windows.Visibility;
    using Action = System.Action;

    class LoudnessScalingAudiometerPanelController
    {
        /// <summary>
        /// The panel being driven; every update writes to its controls or properties.
        /// </summary>
        private readonly LoudnessScalingAudiometerPanel _lsap;
        /// <summary>
        /// Set only by the configuration overload of UpdateControl and read by UpdateShowWarning
        /// and UpdateSoundStatus; it is null until that overload has run.
        /// </summary>
        private IConfiguration _configuration;

        internal LoudnessScalingAudiometerPanelController(LoudnessScalingAudiometerPanel lsAudiometerPanel)
        {
            _lsap = lsAudiometerPanel;
            // Play and score-and-continue share one handler, so the counter is rewritten whenever
            // either event is raised.
            LoudnessScalingEventHandler.Instance.PlayEvent += SetScoreCounter;
            LoudnessScalingEventHandler.Instance.ScoreAndContinueEvent += SetScoreCounter;
            LoudnessScalingEventHandler.Instance.StopEvent += OnStopEvent;
        }

        private void SetScoreCounter(object sender, EventArgs e)
        {
            // Events may arrive off the UI thread, and WPF controls may only be touched on their
            // dispatcher thread. BeginInvoke queues the parameterless overload and returns at
            // once, so the label changes later on the UI thread.
            if (!_lsap.Dispatcher.CheckAccess())
            {
                _lsap.Dispatcher.BeginInvoke(new Action(SetScoreCounter));
                return;
            }

            SetScoreCounter();
        }

        private void SetScoreCounter()
        {
            // Builds text such as "3/10" when 3 of 10 runs are done, then makes the label visible
            // again in case a stop event hid it.
            _lsap.LabelScoreCount.Content = LoudnessScalingTestHandler.Instance.NumberOfCompletedRuns + "/" +
                                            LoudnessScalingTestHandler.Instance.TotalNumberOfRuns;
            _lsap.LabelScoreCount.Visibility = Visibility.Visible;
        }
        
        private void OnStopEvent(object sender, EventArgs e)
        {
            if (!_lsap.Dispatcher.CheckAccess())
            {
                // Uses the same thread marshalling as SetScoreCounter. The label is set to Hidden
                // rather than Collapsed, so it keeps its layout space.
                _lsap.Dispatcher.BeginInvoke(new Action(HideScoreCounter));
                return;
            }

            HideScoreCounter();
        }
        private void HideScoreCounter()
        {
            _lsap.LabelScoreCount.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Refreshes the stimulus level, frequency and warning from live measurement settings.
        /// UpdateShowWarning reads _configuration, so when unusable areas exist the configuration
        /// overload must have run first.
        /// </summary>
        internal void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            SetStimulus(meas.TonePoint.Intensity1);
            SetFrequency(meas.TonePoint.Freq1);

            UpdateShowWarning(meas);
        }

        private void SetFrequency(short freq)
        {
            _lsap.FreqRun.Text = freq.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void SetStimulus(short level)
        {
            // The raw level goes through FromdB10_toInt before display. Both level and frequency
            // are formatted with the invariant culture, so the text does not depend on the UI
            // culture.
            int levelDB = level.FromdB10_toInt();
            _lsap.LevelTextBlock.Text = levelDB.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal void UpdateControl(IConfiguration config, IAudioDevice audiometer)
        {
            // Stored first because UpdateShowWarning, called at the end, reads it.
            _configuration = config;
            _lsap.Routing = config.LoudnessScalingMeasurementSettings.Routing;

            AudiometerPanelEnabled audConnected = ShowOrHideComponents(audiometer,
                                                        config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls);

            // The configured disconnected frequency is written on every call, connected or not;
            // the measurement overload overwrites it with the live frequency when it runs.
            SetFrequency(config.LoudnessScalingMeasurementSettings.DisconnectedFrequency);
            // Flip is applied only to a fully enabled panel; disabled and disconnected states keep
            // their current orientation.
            if (audConnected == AudiometerPanelEnabled.Connected)
            {
                _lsap.Flip(config.PlaceStimulusToLeft);
            }

            // Only a connected device is asked for its current measurement settings; when
            // disconnected, the warning is left as it was.
            if (audiometer.Connected)
            {
                IMeasurementSettings measSetting;
                audiometer.GetMeasurementSettings(out measSetting);
                UpdateShowWarning(measSetting);

            }
        }

        private void UpdateShowWarning(IMeasurementSettings meas)
        {
            bool uclOutOfRange = false;
            
            // Unusable areas come from the current audiogram. A null result leaves uclOutOfRange
            // false, so only the intensity test below can raise the warning.
            var unusableAreas = LoudnessScalingDataHandler.GetUnusuableAreas(AudService.Instance.Audiogram);
            
            if (unusableAreas != null)
            {
                // Left routing uses Item1 and the left-ear frequency switches; any other routing
                // uses Item2 and the right-ear switches.
                bool routingIsLeft = _configuration.LoudnessScalingMeasurementSettings.Routing == RoutingSelection.Left;
                
                var unusableArea = routingIsLeft ? unusableAreas.Item1 : unusableAreas.Item2;
                
                var on125 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left125
                                : _configuration.LoudnessScalingMeasurementSettings.Right125;
                var on250 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left250
                                : _configuration.LoudnessScalingMeasurementSettings.Right250;
                var on500 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left500
                                : _configuration.LoudnessScalingMeasurementSettings.Right500;
                var on750 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left750
                                : _configuration.LoudnessScalingMeasurementSettings.Right750;
                var on1000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left1000
                                : _configuration.LoudnessScalingMeasurementSettings.Right1000;
                var on1500 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left1500
                                : _configuration.LoudnessScalingMeasurementSettings.Right1500;
                var on2000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left2000
                                : _configuration.LoudnessScalingMeasurementSettings.Right2000;
                var on3000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left3000
                                : _configuration.LoudnessScalingMeasurementSettings.Right3000;
                var on4000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left4000
                                : _configuration.LoudnessScalingMeasurementSettings.Right4000;
                var on6000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left6000
                                : _configuration.LoudnessScalingMeasurementSettings.Right6000;
                var on8000 = routingIsLeft
                                ? _configuration.LoudnessScalingMeasurementSettings.Left8000
                                : _configuration.LoudnessScalingMeasurementSettings.Right8000;

                // True when any frequency switched on for this ear has a TooLoud value above 100;
                // switched-off frequencies never count. For example, left routing with Left1000 on
                // and TooLoud1000 at 105 gives true even if every other frequency is off.
                uclOutOfRange =
                    (unusableArea.TooLoud125 > 100 & on125) ||
                    (unusableArea.TooLoud250 > 100 & on250) ||
                    (unusableArea.TooLoud500 > 100 & on500) ||
                    (unusableArea.TooLoud750 > 100 & on750) ||
                    (unusableArea.TooLoud1000 > 100 & on1000) ||
                    (unusableArea.TooLoud1500 > 100 & on1500) ||
                    (unusableArea.TooLoud2000 > 100 & on2000) ||
                    (unusableArea.TooLoud3000 > 100 & on3000) ||
                    (unusableArea.TooLoud4000 > 100 & on4000) ||
                    (unusableArea.TooLoud6000 > 100 & on6000) ||
                    (unusableArea.TooLoud8000 > 100 & on8000);
            }
            
            // Intensity1 above 1000 shows the warning at any time, while an out-of-range area
            // shows it only during a running automatic test. IsIntensityHighNow records the
            // intensity part alone.
            _lsap.ShowWarning = meas.TonePoint.Intensity1 > 1000 || (uclOutOfRange && LoudnessScalingTestHandler.Instance.IsAutomaticTestRunning);
            _lsap.IsIntensityHighNow = meas.TonePoint.Intensity1 > 1000;
        }

        /// <summary>
        /// Checks the panel state in a fixed order: disconnected first, then an LS-capable device
        /// with or without a license, then pure-tone only, and finally routing only for any other
        /// connected device. Each disabled outcome calls ShowDisabled with the same value it
        /// returns.
        /// </summary>
        private AudiometerPanelEnabled ShowOrHideComponents(IAudioDevice audiometer, bool onScreenControlsOn)
        {
            if (!audiometer.Connected)
            {
                _lsap.HideEverythingButFrequencySelector();
                return AudiometerPanelEnabled.Disconnected;
            }
            else
            {
                // ShowConnected runs before the capability checks, so any disabled state is
                // applied on top of the connected view.
                _lsap.ShowConnected(onScreenControlsOn);
            }
            
            var supportsLs = audiometer.DeviceCapabilities.Audiometer.IsSupportedByLs();
            var onlyPureTone = audiometer.DeviceCapabilities.Audiometer == Audiometers.InteracousticsPureToneAudiometer;
            // A null answer from the license check counts as not licensed.
            var allowedByLicense = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.BriteMexLs) ?? false;
            
            if (supportsLs)
            {
                if (!allowedByLicense)
                {
                    _lsap.ShowDisabled(AudiometerPanelEnabled.ConnectedBelongsToAnotherVendorDisabled);
                    return AudiometerPanelEnabled.ConnectedBelongsToAnotherVendorDisabled;
                }

                return AudiometerPanelEnabled.Connected;
            }

            if (onlyPureTone)
            {
                _lsap.ShowDisabled(AudiometerPanelEnabled.ConnectedCapabilityOnlyPuretone);
                return AudiometerPanelEnabled.ConnectedCapabilityOnlyPuretone;
            }

            _lsap.ShowDisabled(AudiometerPanelEnabled.ConnectedCapabilityOnlyRouting);
            return AudiometerPanelEnabled.ConnectedCapabilityOnlyRouting;
        }

        internal void UpdateSoundStatus(SoundStatusEventArgs status)
        {
            // Stripes need the first sound channel to be sounding and a stored configuration. They
            // stay off only when the device is Generisk and connected; any other device, or any
            // other connection state, allows them.
            _lsap.ShowStripes = 
                (status.SoundStatus1 == SoundStatus.Sounding && _configuration != null 
                    && 
                        (_configuration.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.Generisk || 
                            _configuration.RuntimeState.ConnectionState != ConnectionState.Connected));
        }

        internal void SetStimulusDescription(string description)
        {
            // The left and right labels receive the same description in one chained assignment.
            _lsap.StimulusInfoLabelRight.Content = _lsap.StimulusInfoLabelLeft.Content = description;
        }
    }
}
