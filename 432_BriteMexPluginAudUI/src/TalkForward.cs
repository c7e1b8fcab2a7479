/*
 * Lays out a fixed-size tool window with absolute positions for the talk-forward controls. It
 * exposes small setters that push levels, enablement, transducer names and slider labels into it.
 * Most controls are internal fields, so code in the same assembly can hook their events directly.
 * VolumeSlider turns the TrackBar value into a double clamped to its range. It raises
 * PositionChange only on user scrolling, so values set from code aren't reported back as operator
 * moves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The floating talk-forward window TalkForwardHandler drives: microphone and talk-back
    /// trackers, the talk-forward volume slider, the allow-stimulation and talk-back switches.
    /// </summary>
    public class TalkForward : Form
    {
        internal PictureBox pictureBox1 = new PictureBox { Location = new System.Drawing.Point(8, 8), Size = new Size(32, 32) };
        internal CheckBox checkBoxAllowStim = new CheckBox { Location = new System.Drawing.Point(48, 8), AutoSize = true, Text = "Stimulus" };
        internal CheckBox checkBoxTalkBack = new CheckBox { Location = new System.Drawing.Point(48, 32), AutoSize = true, Text = "Talk back" };
        internal ArcTracker micLevelTracker = new ArcTracker { Location = new System.Drawing.Point(8, 60), Size = new Size(80, 80) };
        internal ArcTracker talkBackLevelTracker = new ArcTracker { Location = new System.Drawing.Point(96, 60), Size = new Size(80, 80) };
        internal VolumeSlider VolumeSlider = new VolumeSlider { Location = new System.Drawing.Point(184, 8), Orientation = Orientation.Vertical, Size = new Size(45, 132) };
        private ProgressBar vuMeter = new ProgressBar { Location = new System.Drawing.Point(8, 148), Size = new Size(168, 10) };
        private Label sliderLabels = new Label { Location = new System.Drawing.Point(232, 8), Size = new Size(40, 132) };
        private Label warning = new Label { Location = new System.Drawing.Point(8, 162), AutoSize = true };

        public TalkForward()
        {
            Text = "Talk forward";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(280, 184);
            Controls.AddRange(new Control[] { pictureBox1, checkBoxAllowStim, checkBoxTalkBack, micLevelTracker, talkBackLevelTracker, VolumeSlider, vuMeter, sliderLabels, warning });
        }

        public double VolumeSliderValue
        {
            // Goes through VolumeSlider.Value, so a set value is clamped and rounded there.
            get { return VolumeSlider.Value; }
            set { VolumeSlider.Value = value; }
        }

        /// <summary>Microphone level in dB (0..100 shown); NaN empties the meter.</summary>
        public void VuMeter(float level)
        {
            // For example, 57.8 shows 57 because the cast truncates, -5 shows 0 and 130 shows 100.
            // A value outside the bar's default 0 to 100 range would throw without the clamp.
            vuMeter.Value = float.IsNaN(level) ? 0 : (int)Math.Max(0, Math.Min(100, level));
        }

        public void HandleAllowStimulus(bool allow)
        {
            // Only enablement changes; the box keeps its checked state.
            checkBoxAllowStim.Enabled = allow;
        }

        /// <summary>Names the transducers the talk-forward goes out on.</summary>
        public void UpdateWarnings(IMeasurementSettings fms)
        {
            warning.Text = fms.MeasCond.TransType1 + " / " + fms.MeasCond.TransType2;
        }

        public void SetSliderLabels(int min, int low, int high, int max)
        {
            // Written top-down, largest first, with blank lines to spread the values along the
            // vertical slider. For example, (0, 20, 80, 100) shows 100, 80, 20 and 0 from top to
            // bottom.
            sliderLabels.Text = max + "\n\n\n" + high + "\n\n\n" + low + "\n\n\n" + min;
        }
    }

    /// <summary>A vertical slider whose PositionChange reports the operator's moves only.</summary>
    public class VolumeSlider : TrackBar
    {
        public event EventHandler PositionChange;

        public new double Value
        {
            get { return base.Value; }
            // Clamped before rounding, so an out-of-range value never reaches base.Value, which
            // would throw. With range 0 to 10, 10.6 gives 10 and 3.5 gives 4. Math.Round sends
            // halves to even, so 2.5 gives 2.
            set { base.Value = (int)Math.Round(Math.Max(Minimum, Math.Min(Maximum, value))); }
        }

        public void Set(int min, int max, int value, int defaultValue, int step, bool showDefault)
        {
            Minimum = min;
            Maximum = max;
            SmallChange = step;
            LargeChange = step;
            // Set after the range, so the value is clamped to the new bounds rather than the old
            // ones.
            Value = value;
        }

        /// <summary>
        /// TrackBar raises Scroll only for mouse and keyboard moves, not when code sets Value. That
        /// is what limits PositionChange to operator moves.
        /// </summary>
        protected override void OnScroll(EventArgs e)
        {
            base.OnScroll(e);
            if (PositionChange != null)
                PositionChange(this, e);
        }
    }
}
