/*
 * Shows a grid of buttons with the right ear above the left and one column per frequency, each
 * cell holding a stored tone decay result as short text. InitializeComponent builds the grid from
 * the two parallel frequency arrays. Each cell's tag combines the ear letter and the frequency
 * suffix, and this box's own tag becomes the first argument of every click's OnCommand.
 * UpdateControl with a measurement rewrites the texts, and UpdateControl with a configuration
 * enables or disables all six cells together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The tone decay results of both ears at 0.5, 1 and 2 kHz. A click on a cell sends
    /// "ToneDecayCommand" with the cell's tag (e.g. "ToneDecayCommandL05kHz"), which 432's
    /// ToneDecayCommand cycles one step; the cell shows the stored result.
    /// </summary>
    public class ToneDecayBox : UserViewBox
    {
        /// <summary>
        /// Tag suffixes, parallel by index to FrequencyTexts and to the button arrays, so index 0
        /// is always 0.5 kHz and index 2 is 2 kHz.
        /// </summary>
        private static readonly string[] Frequencies = { "05kHz", "1kHz", "2kHz" };
        private static readonly string[] FrequencyTexts = { "0.5 kHz", "1 kHz", "2 kHz" };

        /// <summary>
        /// Index i holds the cell for Frequencies[i]; both arrays are filled in
        /// InitializeComponent, so they are complete once the constructor returns.
        /// </summary>
        private readonly UserViewBoxButton[] rightButtons = new UserViewBoxButton[3];
        private readonly UserViewBoxButton[] leftButtons = new UserViewBoxButton[3];
        private GroupBox groupBoxToneDecay;

        public ToneDecayBox()
        {
            InitializeComponent();
            this.type_ = BoxType.Left;
            this.priority_ = 2;
        }

        public override void UpdateControl(IAudioMeasurement measData)
        {
            ToneDecay toneDecay = measData.ToneDecay;
            // Without tone decay data the cells keep their previous texts; they are not cleared.
            if (toneDecay == null)
                return;
            rightButtons[0].Text = GetText(toneDecay.Right05KHZ);
            rightButtons[1].Text = GetText(toneDecay.Right1KHZ);
            rightButtons[2].Text = GetText(toneDecay.Right2KHZ);
            leftButtons[0].Text = GetText(toneDecay.Left05KHZ);
            leftButtons[1].Text = GetText(toneDecay.Left1KHZ);
            leftButtons[2].Text = GetText(toneDecay.Left2KHZ);
        }

        /// <summary>
        /// The cells can be changed while the audiometer is connected, as the Rinne box's.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            // Any state other than OK disables all six cells at once.
            bool enabled = config.RuntimeState.ConnectionState == ConnectionState.OK;
            foreach (var button in rightButtons)
                button.Enabled = enabled;
            foreach (var button in leftButtons)
                button.Enabled = enabled;
        }

        /// <summary>
        /// The texts of the steps ToneDecayCommand cycles through; nothing for no result.
        /// </summary>
        private static string GetText(ToneDecayResult result)
        {
            // Any value not listed, including an integer cast into the enum, falls to the default
            // case.
            switch (result)
            {
                case ToneDecayResult.NotTested:
                    return "NT";
                case ToneDecayResult.No:
                    return "No";
                case ToneDecayResult.Steady:
                    return "Steady";
                case ToneDecayResult.One5dB:
                    return "1-5 dB";
                case ToneDecayResult.Five10dB:
                    return "5-10 dB";
                case ToneDecayResult.Greater10dB:
                    return "> 10 dB";
                default:
                    return string.Empty;
            }
        }

        private void cell_Click(object sender, EventArgs e)
        {
            // The first argument is "ToneDecayCommand", set as this box's Tag; the second is the
            // clicked cell's tag, e.g. "ToneDecayCommandR1kHz".
            this.OnCommand(this.Tag, ((Control)sender).Tag);
        }

        /// <summary>
        /// Column i is placed at x = 24 + 56·i, giving 24, 80 and 136, so the 54-pixel cells leave
        /// 2-pixel gaps. The right row sits at y 34 and the left row at y 60, under the headers at
        /// y 16.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxToneDecay = new GroupBox();
            this.SuspendLayout();
            this.groupBoxToneDecay.Text = "Tone decay";
            this.groupBoxToneDecay.BackColor = Color.Transparent;
            this.groupBoxToneDecay.Dock = DockStyle.Fill;
            for (int i = 0; i < Frequencies.Length; i++)
            {
                var header = new Label { Text = FrequencyTexts[i], BackColor = Color.Transparent, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Location = new Point(24 + i * 56, 16), Size = new Size(54, 16) };
                this.groupBoxToneDecay.Controls.Add(header);
                rightButtons[i] = CreateCell("ToneDecayCommandR" + Frequencies[i], new Point(24 + i * 56, 34));
                leftButtons[i] = CreateCell("ToneDecayCommandL" + Frequencies[i], new Point(24 + i * 56, 60));
            }
            this.groupBoxToneDecay.Controls.Add(new Label { Text = "R", ForeColor = Color.Red, BackColor = Color.Transparent, AutoSize = true, Location = new Point(6, 38) });
            this.groupBoxToneDecay.Controls.Add(new Label { Text = "L", ForeColor = Color.Blue, BackColor = Color.Transparent, AutoSize = true, Location = new Point(6, 64) });
            this.Controls.Add(this.groupBoxToneDecay);
            this.Name = "ToneDecayBox";
            this.Tag = "ToneDecayCommand";
            this.Size = new Size(200, 92);
            this.ResumeLayout(false);
        }

        private UserViewBoxButton CreateCell(string tag, Point location)
        {
            var button = new UserViewBoxButton
            {
                Tag = tag,
                Location = location,
                Size = new Size(54, 24),
                UseVisualStyleBackColor = true
            };
            button.FlatAppearance.BorderColor = SystemColors.Control;
            button.Click += cell_Click;
            // Hover handlers of the base class are attached to every cell, as well as the click
            // handler.
            button.MouseEnter += this.onMouseEntering;
            button.MouseLeave += this.onMouseLeaving;
            this.groupBoxToneDecay.Controls.Add(button);
            return button;
        }
    }
}
