using System.Windows;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Keeps the loudness-scaling player in step with the configuration and the test run: the
    /// test-frequency boxes of each ear show the configured frequencies (a click only toggles the
    /// configuration, see LoudnessScalingPlayer.UpdateConfig), the ear columns follow the
    /// look-the-patient-in-the-eye setting as the graphs do, and the buttons follow the test
    /// handler's state.
    /// </summary>
    internal class LoudnessScalingPlayerController
    {
        private readonly LoudnessScalingPlayer player;

        internal LoudnessScalingPlayerController(LoudnessScalingPlayer player)
        {
            this.player = player;
        }

        internal void UpdateControl(IAudioDevice audiometer, IConfiguration config)
        {
            var settings = config.LoudnessScalingMeasurementSettings;
            // B (blue) boxes are the left ear, R (red) boxes the right ear.
            player.B125.IsChecked = settings.Left125;
            player.R125.IsChecked = settings.Right125;
            player.B250.IsChecked = settings.Left250;
            player.R250.IsChecked = settings.Right250;
            player.B500.IsChecked = settings.Left500;
            player.R500.IsChecked = settings.Right500;
            player.B750.IsChecked = settings.Left750;
            player.R750.IsChecked = settings.Right750;
            player.B1000.IsChecked = settings.Left1000;
            player.R1000.IsChecked = settings.Right1000;
            player.B1500.IsChecked = settings.Left1500;
            player.R1500.IsChecked = settings.Right1500;
            player.B2000.IsChecked = settings.Left2000;
            player.R2000.IsChecked = settings.Right2000;
            player.B3000.IsChecked = settings.Left3000;
            player.R3000.IsChecked = settings.Right3000;
            player.B4000.IsChecked = settings.Left4000;
            player.R4000.IsChecked = settings.Right4000;
            player.B6000.IsChecked = settings.Left6000;
            player.R6000.IsChecked = settings.Right6000;
            player.B8000.IsChecked = settings.Left8000;
            player.R8000.IsChecked = settings.Right8000;

            // Blue goes to the right when the patient is looked in the eye, as in the graphs.
            if (config.PluginConfiguration.LookPatientInTheEye)
            {
                player.ShowBlueToTheRight();
            }
            else
            {
                player.ShowBlueToTheLeft();
            }

            UpdateButtonState(audiometer, null, config);
        }

        /// <summary>
        /// Play while a test can be started or resumed, pause and stop while one runs, the skip
        /// button while the familiarization runs; the frequencies can be changed only between
        /// tests.
        /// </summary>
        internal void UpdateButtonState(IAudioDevice audiometer, IAudioMeasurement audiogram, IConfiguration config)
        {
            var testHandler = LoudnessScalingTestHandler.Instance;
            bool connected = audiometer != null && audiometer.Connected;
            bool running = testHandler.IsTestRunning;

            player.BtPlay.IsEnabled = connected && testHandler.IsPlayPossible();
            player.BtPause.IsEnabled = connected && running;
            player.BtStop.IsEnabled = connected && running;
            player.BtSkip.Visibility = running && testHandler.IsFamiliarizationActive ? Visibility.Visible : Visibility.Collapsed;
            player.AreTestFrequenciesEnabled = !running;
        }
    }
}
