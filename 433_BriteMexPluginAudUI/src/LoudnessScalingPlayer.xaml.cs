/*
 * A WPF measure control whose UI is wired to a single loudness-scaling test handler: play, stop,
 * pause and skip commands are forwarded to LoudnessScalingTestHandler.Instance, and any exception
 * goes to a dialog. Twenty-two frequency checkboxes carry a Tag tuple of frequency and side. A
 * mouse press on one of them sends that frequency and side to the audio service's loudness scaling
 * settings instead of toggling the box. Two layout methods swap the blue and red column groups
 * between the left and right of the grid.
 */
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for LoudnessScalingPlayer.xaml
    /// </summary>
    public partial class LoudnessScalingPlayer : BriteMex.MeasureControl.MeasureControl
    {

        public LoudnessScalingPlayer()
        {
            // Setting the context to the control itself before InitializeComponent lets XAML
            // bindings resolve directly against State and AreTestFrequenciesEnabled as soon as
            // they are created.
            this.DataContext = this;
            InitializeComponent();

            // Must run after InitializeComponent, because the named checkboxes only exist once the
            // XAML has been loaded.
            InitTags();
        }

        /// <summary>
        /// Attaches a (frequency in Hz, isRight) tuple to every checkbox, and UpdateConfig reads it
        /// back. B-prefixed boxes get false and map to RightLeft.Left, while R-prefixed boxes get
        /// true and map to RightLeft.Right, so R2000 becomes (2000, Right).
        /// </summary>
        private void InitTags()
        {
            B125.Tag = new Tuple<int, bool>(125, false);
            B250.Tag = new Tuple<int, bool>(250, false);
            B500.Tag = new Tuple<int, bool>(500, false);
            B750.Tag = new Tuple<int, bool>(750, false);
            B1000.Tag = new Tuple<int, bool>(1000, false);
            B1500.Tag = new Tuple<int, bool>(1500, false);
            B2000.Tag = new Tuple<int, bool>(2000, false);
            B3000.Tag = new Tuple<int, bool>(3000, false);
            B4000.Tag = new Tuple<int, bool>(4000, false);
            B6000.Tag = new Tuple<int, bool>(6000, false);
            B8000.Tag = new Tuple<int, bool>(8000, false);

            R125.Tag = new Tuple<int, bool>(125, true);
            R250.Tag = new Tuple<int, bool>(250, true);
            R500.Tag = new Tuple<int, bool>(500, true);
            R750.Tag = new Tuple<int, bool>(750, true);
            R1000.Tag = new Tuple<int, bool>(1000, true);
            R1500.Tag = new Tuple<int, bool>(1500, true);
            R2000.Tag = new Tuple<int, bool>(2000, true);
            R3000.Tag = new Tuple<int, bool>(3000, true);
            R4000.Tag = new Tuple<int, bool>(4000, true);
            R6000.Tag = new Tuple<int, bool>(6000, true);
            R8000.Tag = new Tuple<int, bool>(8000, true);
        }

        #region Property definitions
        //State dependency property
        private static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(ILoudnessScalingPlayerState), typeof(LoudnessScalingPlayer));
        //Test frequencies enabled dependency property
        private static readonly DependencyProperty AreTestFrequenciesEnabledProperty =
            DependencyProperty.Register("AreTestFrequenciesEnabled", typeof(bool), typeof(LoudnessScalingPlayer));
        //State property
        internal ILoudnessScalingPlayerState State
        {
            get { return (ILoudnessScalingPlayerState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
        //Test frequencies enabled property
        internal bool AreTestFrequenciesEnabled
        {
            // Neither property was registered with metadata, so this reads false and State reads
            // null until something assigns them.
            get { return (bool)GetValue(AreTestFrequenciesEnabledProperty); }
            set { SetValue(AreTestFrequenciesEnabledProperty, value); }
        }
        #endregion

        #region Controler commands

        /// <summary>
        /// Play doubles as a hidden demo-data trigger and as resume, and only falls through to a
        /// fresh Init when no test is running.
        /// </summary>
        private void PlayCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Holding left Shift and left Ctrl adds left-side demo data, and holding right
                // Shift and right Ctrl adds right-side demo data. If both pairs are held, the left
                // check wins, and in both cases the normal play logic is skipped.
                if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    LoudnessScalingTestHandler.Instance.AddDemoData(RightLeft.Left);
                    return;
                }
                else if (Keyboard.IsKeyDown(Key.RightShift) && Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    LoudnessScalingTestHandler.Instance.AddDemoData(RightLeft.Right);
                    return;
                }

                // A running test, for example one that was paused, is resumed rather than
                // re-initialised, so pressing Play mid-test does not restart it.
                if (LoudnessScalingTestHandler.Instance.IsTestRunning)
                {
                    LoudnessScalingTestHandler.Instance.ResumeTest();
                    return;
                }
                LoudnessScalingTestHandler.Instance.Init();
            }
            catch (Exception ex)
            {
                // Errors from the handler are shown to the user instead of propagating out of the
                // command.
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        private void StopCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Stop passes false, and the handler instance is shared, so stopping here affects
                // the same test that Play started.
                LoudnessScalingTestHandler.Instance.StopTest(false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        private void PauseCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                LoudnessScalingTestHandler.Instance.PauseTest();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        private void SkipCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                LoudnessScalingTestHandler.Instance.SkipFamilarization();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// All four commands are always executable. Any check for whether an action makes sense in
        /// the current test state has to happen inside the handler calls.
        /// </summary>
        private void CanPlayHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CanStopHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void CanPauseHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void CanSkipHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion


        #region enableCheckboxes
        /// <summary>
        /// Decodes the tuple set by InitTags and forwards it to the configuration. A checkbox
        /// without such a Tag fails the cast, so every box routed here needs one.
        /// </summary>
        private void UpdateConfig(CheckBox checkBox)
        {
            Tuple<int, bool> tuple = (Tuple<int, bool>)checkBox.Tag;
            int frequency = tuple.Item1;
            // Item2 true means the right side: a Tag of (750, false) yields frequency 750 and
            // RightLeft.Left.
            RightLeft SCRightLeft = tuple.Item2 ? RightLeft.Right : RightLeft.Left;
            AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.UpdateTestFrequency(frequency, SCRightLeft);
        }
        private void Checkbox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cb = (CheckBox)sender;
            UpdateConfig(cb);
            // Marking the tunnelling event handled keeps the checkbox from processing the press
            // itself, so it does not toggle on its own. Its displayed state has to come from
            // elsewhere, while the configuration update is the only effect of the click.
            e.Handled = true;
        }
        #endregion

        #region Layout

        /// <summary>
        /// Puts the blue group in columns 0 and 4 and the red group in columns 2 and 6. Within each
        /// colour, 125–1500 Hz go in the first column and 2000–8000 Hz in the second, so each label
        /// sits above its own half of the frequencies.
        /// </summary>
        internal void ShowBlueToTheLeft()
        {
            LabelBlue1.SetValue(Grid.ColumnProperty, 0);
            LabelBlue2.SetValue(Grid.ColumnProperty, 4);

            B125.SetValue(Grid.ColumnProperty, 0);
            B250.SetValue(Grid.ColumnProperty, 0);
            B500.SetValue(Grid.ColumnProperty, 0);
            B750.SetValue(Grid.ColumnProperty, 0);
            B1000.SetValue(Grid.ColumnProperty, 0);
            B1500.SetValue(Grid.ColumnProperty, 0);
            // The split between the low and high column of each colour falls between 1500 and 2000
            // Hz, matching where LabelBlue2 was placed.
            B2000.SetValue(Grid.ColumnProperty, 4);
            B3000.SetValue(Grid.ColumnProperty, 4);
            B4000.SetValue(Grid.ColumnProperty, 4);
            B6000.SetValue(Grid.ColumnProperty, 4);
            B8000.SetValue(Grid.ColumnProperty, 4);

            LabelRed1.SetValue(Grid.ColumnProperty, 2);
            LabelRed2.SetValue(Grid.ColumnProperty, 6);

            R125.SetValue(Grid.ColumnProperty, 2);
            R250.SetValue(Grid.ColumnProperty, 2);
            R500.SetValue(Grid.ColumnProperty, 2);
            R750.SetValue(Grid.ColumnProperty, 2);
            R1000.SetValue(Grid.ColumnProperty, 2);
            R1500.SetValue(Grid.ColumnProperty, 2);
            R2000.SetValue(Grid.ColumnProperty, 6);
            R3000.SetValue(Grid.ColumnProperty, 6);
            R4000.SetValue(Grid.ColumnProperty, 6);
            R6000.SetValue(Grid.ColumnProperty, 6);
            R8000.SetValue(Grid.ColumnProperty, 6);
        }

        /// <summary>
        /// Mirror of ShowBlueToTheLeft: blue moves to columns 2 and 6 and red to 0 and 4, keeping
        /// the same 1500/2000 Hz split. For example, B1000 moves from column 0 to column 2, and
        /// R1000 from column 2 to column 0.
        /// </summary>
        internal void ShowBlueToTheRight()
        {
            LabelBlue1.SetValue(Grid.ColumnProperty, 2);
            LabelBlue2.SetValue(Grid.ColumnProperty, 6);

            B125.SetValue(Grid.ColumnProperty, 2);
            B250.SetValue(Grid.ColumnProperty, 2);
            B500.SetValue(Grid.ColumnProperty, 2);
            B750.SetValue(Grid.ColumnProperty, 2);
            B1000.SetValue(Grid.ColumnProperty, 2);
            B1500.SetValue(Grid.ColumnProperty, 2);
            B2000.SetValue(Grid.ColumnProperty, 6);
            B3000.SetValue(Grid.ColumnProperty, 6);
            B4000.SetValue(Grid.ColumnProperty, 6);
            B6000.SetValue(Grid.ColumnProperty, 6);
            B8000.SetValue(Grid.ColumnProperty, 6);

            LabelRed1.SetValue(Grid.ColumnProperty, 0);
            LabelRed2.SetValue(Grid.ColumnProperty, 4);

            R125.SetValue(Grid.ColumnProperty, 0);
            R250.SetValue(Grid.ColumnProperty, 0);
            R500.SetValue(Grid.ColumnProperty, 0);
            R750.SetValue(Grid.ColumnProperty, 0);
            R1000.SetValue(Grid.ColumnProperty, 0);
            R1500.SetValue(Grid.ColumnProperty, 0);
            R2000.SetValue(Grid.ColumnProperty, 4);
            R3000.SetValue(Grid.ColumnProperty, 4);
            R4000.SetValue(Grid.ColumnProperty, 4);
            R6000.SetValue(Grid.ColumnProperty, 4);
            R8000.SetValue(Grid.ColumnProperty, 4);
        }

        #endregion
    }
}
